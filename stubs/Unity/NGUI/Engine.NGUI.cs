// Stand-in for NGUI's event dispatch (UICamera): the host sends clicks, presses, drags and typing to objects.
using Lean;
using Lean.Touch;

namespace UnityEngine
{
	public static partial class Engine
	{
		static partial void ResetNGUI()
		{
			UICamera.currentCamera = null;
			UICamera.currentTouch = new UICamera.MouseOrTouch();
			UIInput.current = null;
			LeanTouch.PinchScale = 1f;
			LeanLocalization.CurrentLanguage = null;
		}

		public static void Click(GameObject go)
		{
			Collider collider = go.GetComponent<Collider>();
			if (go.activeInHierarchy && (collider == null || collider.enabled)) go.SendMessage("OnClick");
		}

		public static void Press(GameObject go, bool pressed)
		{
			go.SendMessage("OnPress", pressed);
		}

		public static void Drag(GameObject go, params Vector2[] deltas)
		{
			go.SendMessage("OnDragStart");
			foreach (Vector2 delta in deltas)
			{
				UICamera.currentTouch.delta = delta;
				go.SendMessage("OnDrag", delta);
			}
			go.SendMessage("OnDragEnd");
		}

		public static void LongPress(GameObject go)
		{
			go.SendMessage("OnLongPress");
		}

		public static void Type(UIInput input, string text)
		{
			input.value = text;
		}
	}
}
