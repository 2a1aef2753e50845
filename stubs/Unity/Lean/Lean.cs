// Stand-in for Lean Localization's current language and Lean Touch's pinch scale.
using UnityEngine;

namespace Lean
{
	public static class LeanLocalization
	{
		static string mLanguage;

		// Follows the device language until the host sets one.
		public static string CurrentLanguage
		{
			get
			{
				if (mLanguage != null) return mLanguage;
				switch (Application.systemLanguage)
				{
					case SystemLanguage.Chinese:
					case SystemLanguage.ChineseSimplified:
					case SystemLanguage.ChineseTraditional:
						return "Chinese";
					case SystemLanguage.Spanish:
						return "Spanish";
					default:
						return "English";
				}
			}
			set { mLanguage = value; }
		}
	}
}

namespace Lean.Touch
{
	public static class LeanTouch
	{
		public static float PinchScale { get; set; } = 1f;
	}
}
