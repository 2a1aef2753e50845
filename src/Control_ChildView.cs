using UnityEngine;

/// <summary>
/// On the root of each company child view: showing a view fades it in and hides the one shown
/// before it.
/// </summary>
public class Control_ChildView : MonoBehaviour
{
    [SerializeField]
    private TweenAlpha _Tween;

    /// <summary>
    /// The child view shown last.
    /// </summary>
    public static Control_ChildView LastView { get; set; }

    public void PlayTween()
    {
        if (LastView != null && LastView != this)
        {
            LastView.gameObject.SetActive(false);
        }
        LastView = this;

        _Tween.ResetToBeginning();
        _Tween.Play(true);
    }
}
