using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// Paves the opened room: the chosen layout and the products of its four channels (0 Main, 1 Red,
    /// 2 Green, 3 Blue) go onto the area a dragged product is dropped on. Each paving and each closed
    /// gap or light adjustment is one undo step.
    /// </summary>
    public class PavingManager : Singleton<PavingManager>
    {
        public static PavingTypeItemModel PavingTypeItem;
        public static GoodsCommonItemModel ProductItem_Main;
        public static GoodsCommonItemModel ProductItem_Red;
        public static GoodsCommonItemModel ProductItem_Green;
        public static GoodsCommonItemModel ProductItem_Blue;

        /// <summary>
        /// A click on an area while the gap tool is on: the area's renderer.
        /// </summary>
        public event Action<Renderer> onAreaSettingEvent;

        bool _isDragging;
        // The gap and light settings at the last undo step.
        float _light = ShaderUtility.GlobalLightIntensity;
        float[] _widths = new float[0];
        Color[] _colors = new Color[0];

        void Update()
        {
            if (!AppConfig.IsEnableTileGap || !Input.GetMouseButtonUp(0))
                return;
            PavingAreaInfo area = _AreaUnderPointer();
            if (area != null && onAreaSettingEvent != null)
                onAreaSettingEvent(area.Renderer);
        }

        public void OnDragTile()
        {
            _isDragging = true;
        }

        /// <summary>
        /// Ends a drag: when a product was dragged, paves the area under the pointer.
        /// </summary>
        public void OnReleaseTile()
        {
            if (!_isDragging)
                return;
            _isDragging = false;
            PavingAreaInfo area = _AreaUnderPointer();
            List<GoodsCommonItemModel> products = new[] { ProductItem_Main, ProductItem_Red, ProductItem_Green, ProductItem_Blue }.Where(p => p != null).Distinct().ToList();
            if (area == null || products.Count == 0)
                return;
            PavingTypeItemModel lastType = area.PavingType;
            List<GoodsCommonItemModel> lastProducts = area.ProductList;
            area.PavingType = PavingTypeItem;
            area.ProductList = products;
            Singleton<UndoCommandManager>.Instance.Push(delegate
            {
                area.PavingType = lastType;
                area.ProductList = lastProducts;
            });
        }

        /// <summary>
        /// Closes a gap or light adjustment: any change since the last step becomes one step.
        /// </summary>
        public void OnAdjustEnded()
        {
            float light = _light;
            float[] widths = _widths;
            Color[] colors = _colors;
            _Mark();
            if (light == _light && widths.SequenceEqual(_widths) && colors.SequenceEqual(_colors))
                return;
            List<PavingAreaInfo> areas = RoomSceneInfo.Read().List;
            Singleton<UndoCommandManager>.Instance.Push(delegate
            {
                ShaderUtility.GlobalLightIntensity = light;
                for (int i = 0; i < widths.Length; i++)
                {
                    ShaderUtility.SetGapWidth(areas[i].Renderer, widths[i]);
                    ShaderUtility.SetGapColor(areas[i].Renderer, colors[i]);
                }
                _Mark();
            });
        }

        /// <summary>
        /// A room opened, reset or closed: nothing to undo.
        /// </summary>
        internal void OnRoomChanged()
        {
            Singleton<UndoCommandManager>.Instance.Clear();
            _Mark();
        }

        void _Mark()
        {
            List<PavingAreaInfo> areas = RoomSceneInfo.Read().List ?? new List<PavingAreaInfo>();
            _light = ShaderUtility.GlobalLightIntensity;
            _widths = areas.Select(a => ShaderUtility.GetGapWidth(a.Renderer)).ToArray();
            _colors = areas.Select(a => ShaderUtility.GetGapColor(a.Renderer)).ToArray();
        }

        /// <summary>
        /// The shown area hit by a ray from the main camera through the pointer.
        /// </summary>
        PavingAreaInfo _AreaUnderPointer()
        {
            RaycastHit hit;
            List<PavingAreaInfo> areas = RoomSceneInfo.Read().List;
            if (areas == null || Camera.main == null || !Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                return null;
            return areas.Find(a => a.Renderer.gameObject == hit.collider.gameObject);
        }
    }
}
