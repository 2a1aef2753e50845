/*
 * Builds each popup by instantiating its prefab under the UI root and naming it after the prefab.
 * Toasts remove themselves after a delay, while the loading and confirm popups stay in static
 * fields until Close destroys them and clears those fields.
 */
using System;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// Loading, toast and confirm popups, made from the prefabs under Resources/Popups/ on top of the
    /// views.
    /// </summary>
    public static class PopupsManager
    {
        static GameObject _loading;
        static GameObject _confirm;

        static GameObject _Show(string name)
        {
            Transform popup = GameObject.Instantiate(Resources.Load<Transform>("Popups/" + name), ViewManager.UIRoot);
            popup.name = name;
            return popup.gameObject;
        }

        public static void ShowToast(string text, float seconds = 2f)
        {
            GameObject toast = _Show("Toast");
            toast.GetComponentInChildren<UILabel>().text = text;
            // The toast destroys itself after the given seconds (2 by default), so no field needs
            // to track it.
            GameObject.Destroy(toast, seconds);
        }

        public static void ShowLoading()
        {
            // While a loading popup is held, further calls do nothing, so only one is shown.
            if (_loading == null)
                _loading = _Show("Loading");
        }

        public static void ShowConfirm(string message, string sureText, string cancelText, Action onSure, Action onCancel = null)
        {
            _confirm = _Show("ConfirmWithoutTitle");
            _confirm.GetComponent<MessageBox>().SetInfo(message, sureText, cancelText, onSure, onCancel);
        }

        /// <summary>
        /// Hides the loading and the confirm popups.
        /// </summary>
        public static void Close()
        {
            if (_loading != null)
                GameObject.Destroy(_loading);
            if (_confirm != null)
                GameObject.Destroy(_confirm);
            // Clearing the fields lets the next ShowLoading create a new popup.
            _loading = null;
            _confirm = null;
        }
    }
}
