/*
 * Shows a two-button confirm popup. Its click handlers are wired once in Start and read the
 * actions stored by SetInfo only at click time, so SetInfo may come before or after Start. Either
 * click runs its action and then destroys the popup.
 */
using System;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// The confirm popup: a message and two buttons that run the given actions and then close it.
    /// </summary>
    public class MessageBox : MonoBehaviour
    {
        [SerializeField] UILabel _message;
        [SerializeField] GameObject _sure;
        [SerializeField] UILabel _sureText;
        [SerializeField] GameObject _cancel;
        [SerializeField] UILabel _cancelText;
        [SerializeField] UISprite _background;

        Action _onSure;
        Action _onCancel;

        public int _SetBackgroundWidth
        {
            set { _background.width = value; }
        }

        void Start()
        {
            UIEventListener.Get(_sure).onClick += delegate { _Close(_onSure); };
            UIEventListener.Get(_cancel).onClick += delegate { _Close(_onCancel); };
        }

        public void SetInfo(string message, string sureText, string cancelText, Action onSure, Action onCancel)
        {
            _message.text = message;
            _sureText.text = sureText;
            _cancelText.text = cancelText;
            _onSure = onSure;
            _onCancel = onCancel;
        }

        /// <summary>
        /// A null action just closes the popup. The action runs before Destroy, which takes effect
        /// only at the end of the frame.
        /// </summary>
        void _Close(Action action)
        {
            if (action != null)
                action();
            Destroy(gameObject);
        }
    }
}
