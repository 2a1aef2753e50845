/*
 * Lets the user drop screen-anchored hotspot labels into the 3D scene. Pressing A arms placement,
 * and the next left mouse release puts a hidden sphere 10 units along the mouse ray and pairs it
 * with a new Hotspot label. Every frame, each label follows its sphere's projected screen spot,
 * and Clear destroys both.
 */
using System.Collections.Generic;
using UnityEngine;

public class HotspotManager : Singleton<HotspotManager>
{
    public bool Enabled
    {
        get;
        set;
    }
    /// <summary>
    /// Maps each hidden anchor sphere to the label that follows it on screen.
    /// </summary>
    private Dictionary<Transform, Transform> _dicts;

    void Start()
    {
        Enabled = false;
        this._dicts = new Dictionary<Transform, Transform>();
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.A))
        {
            Enabled = true;
        }
        if(Enabled && Input.GetMouseButtonUp(0))
        {
            this._Create();
            // Placement is disarmed after one click, so A must be pressed again for each hotspot.
            Enabled = false;
        }
        Show();
    }


    void _Create()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        obj.transform.SetParent(this.transform);
        obj.transform.position = ray.origin + ray.direction * 10.0f;
        // The sphere only serves as a world anchor, so it is never drawn; parenting it to this
        // object is what lets Clear find it.
        obj.GetComponent<Renderer>().enabled = false;

        Transform item = Instantiate(Resources.Load<Transform>("Hotspot"), UICamera.currentCamera.transform.parent);

        _dicts.Add(obj.transform, item);
    }

    public void Show()
    {
        if(this._dicts.Count > 0)
        {
            foreach (KeyValuePair<Transform, Transform> item in this._dicts)
            {
                Vector3 point = Camera.main.WorldToScreenPoint(item.Key.position); //虚拟物体的世界位置点转化为屏幕点
                Vector3 obj = UICamera.currentCamera.ScreenToWorldPoint(point);
                Transform temp = item.Value;
                // Z is forced to 0 so the label sits on the UI plane.
                temp.position = new Vector3(obj.x, obj.y, 0);
                temp.localScale = Vector3.one;

                float angle = Vector3.Angle(Camera.main.transform.forward, item.Key.position - Camera.main.transform.position);
                // For example, with a fieldOfView of 60, a sphere 70 degrees off the camera's
                // forward axis hides its label.
                bool isVisible = Mathf.Abs(angle) <= Camera.main.fieldOfView;
                item.Value.gameObject.SetActive(isVisible);
            }
        }
    }

    public void Clear()
    {
        // Nothing is destroyed, labels included, when this object has no children.
        if(this.transform.childCount > 0)
        {
            for(int i = this.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(this.transform.GetChild(i).gameObject);
            }
            if(this._dicts != null)
            {
                foreach (Transform label in this._dicts.Values)
                {
                    if(label != null)
                    {
                        Destroy(label.gameObject);
                    }
                }
                this._dicts.Clear();
            }
            Resources.UnloadUnusedAssets();
        }
    }
}
