using UnityEngine;
using com.sytelor;
using Lean;

public class Manager : MonoBehaviour 
{
    public static Color32 MainColor = new Color32(156, 81, 26, 255);
    public static Color32 SelectColor = new Color32(252, 157, 21, 255);

    public static Color32 Color51 = new Color32(51, 51, 51, 255);
    public static Color32 Color102 = new Color32(102, 102, 102, 255);
    public static Color32 ColorB7 = new Color32(183, 183, 183, 255);
    public static Color32 Color201 = new Color32(201, 201, 203, 255);

    public static Color32 YellowText = new Color32(64, 185, 174, 255);
    public static Color32 BgColor = new Color32(37, 25, 25, 255);
    public static Color32 BlueText = new Color32(0, 122, 255, 255);

    public static Color32 YellowBorder = new Color32(242, 225, 138, 255);
    public static Color32 GreenColor = new Color32(76, 218, 100, 255);
    public static Color32 White = Color.white;

    private static Camera _camera;
    public static Camera _UICamera
    {
        get
        {
            if (_camera == null)
                _camera = GameObject.Find("Camera").GetComponent<Camera>();

            return _camera;
        }
    }

    public static PanoramaItemModel _currentPanorama { get; set; }

    // The app's start: the scene root carries this component.
    void Start()
    {
        ViewManager.ShowView(ViewName.LoginView);
    }

    static Texture2D _DefaultImage = null;
    public static Texture2D DefaultImage
    {
        get
        {
            if (_DefaultImage == null)
                _DefaultImage = Resources.Load<Texture2D>("Default/Thumbnail");

            return _DefaultImage;
        }
    }

    static bool _isStart = true;

    static bool _screenRadio;
    //true is mobile phone, false is Pad
    public static bool IsMobile
    {
        get
        {
            if (_isStart)
            {
                float ratio = Screen.width / (float)Screen.height;
                _screenRadio = ratio > 1.4f ? true : false;
                _isStart = false;
            }
            return _screenRadio;
        }
    }

    public static string GetCurrentText(string chinese, string english, string spanish)
    {
        string currentLanaguage = LeanLocalization.CurrentLanguage;
        if (SystemLanguage.Chinese.ToString() == currentLanaguage)
            return chinese;

        else if (SystemLanguage.Spanish.ToString() == currentLanaguage)
            return spanish;

        else return english;
    }

    public static void Editor_Debug(string content)
    {
    }

    public static void Editor_DebugErrow(object o)
    {
        #if UNITY_EDITOR
                UnityEngine.Debug.LogError(o); 
        #endif
    }
}
