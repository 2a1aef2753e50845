// Stand-in for NGUI's widgets: UIWidget, UIBasicSprite, UILabel, UISprite, UITexture (sizes and state, no drawing).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { Left, Center, Right }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] float mAspect = 1f;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public Pivot pivot = Pivot.Center;
	public int depth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int width { get { return mWidth; } set { mWidth = value; Follow(true); } }
	public int height { get { return mHeight; } set { mHeight = value; Follow(false); } }

	public float aspectRatio
	{
		get { return mAspect; }
		set
		{
			mAspect = value;
			if (keepAspectRatio == AspectRatioSource.BasedOnWidth) Follow(true);
			else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) Follow(false);
		}
	}

	// Free: the ratio follows the size. Otherwise the ratio is kept and the other side follows the one set.
	void Follow(bool widthSet)
	{
		if (keepAspectRatio == AspectRatioSource.Free)
		{
			if (mWidth > 0 && mHeight > 0) mAspect = (float)mWidth / mHeight;
		}
		else if (mAspect > 0)
		{
			if (widthSet) mHeight = Mathf.RoundToInt(mWidth / mAspect);
			else mWidth = Mathf.RoundToInt(mHeight * mAspect);
		}
	}

	public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;

	public override void MakePixelPerfect()
	{
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}
}
