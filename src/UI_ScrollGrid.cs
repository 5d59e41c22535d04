// 对使用GridLayoutGroup组件的滚动视图的优化。
// 该脚本保持GridLayoutGroup的RectTransform大小与子元素数量严格匹配。

using UnityEngine;

/// <summary>
/// Runs in the editor too, so the grid resizes while children are added or removed there.
/// </summary>
[ExecuteInEditMode]
public class UI_ScrollGrid : MonoBehaviour {

    [SerializeField] private UnityEngine.UI.GridLayoutGroup m_Grid;
    [SerializeField] private bool m_AdjustWidth = false;
    [SerializeField] private bool m_AdjustHeight = false;
    /// <summary>
    /// An inspector toggle that forces one resize on the next Update and then clears itself.
    /// </summary>
    [SerializeField] private bool m_ResizeNow = false;


    private RectTransform m_GridRectTras;
    private int m_ChildCount;



    void Awake()
    {
        if (m_Grid == null)
            m_Grid = GetComponent<UnityEngine.UI.GridLayoutGroup>();

        if (m_Grid != null)
            m_GridRectTras = m_Grid.GetComponent<RectTransform>();
    }

    void Start()
    {
        m_ChildCount = GetAcativeChinldCount();
        ResizeGrid();
    }

    void Update()
    {
        // Polled every frame. A resize happens only when the count of active direct children
        // changes or m_ResizeNow is set.
        int newChildCount = GetAcativeChinldCount();
        if (newChildCount != m_ChildCount || m_ResizeNow)
        {
            m_ChildCount = newChildCount;
            ResizeGrid();
            m_ResizeNow = false;
        }
    }


    // 获取GridLayoutGroup的child数量
    private int GetAcativeChinldCount()
    {
        // With includeInactive false, only active transforms are returned, including the grid
        // itself and nested descendants. The parent check below keeps just the active direct
        // children.
        Transform[] gridChilds = m_GridRectTras.GetComponentsInChildren<Transform>(false);
        if (gridChilds == null || gridChilds.Length == 0)
            return 0;

        int activeChildCount = 0;
        foreach (Transform child in gridChilds)
        {
            if (child.parent == m_GridRectTras)
                activeChildCount++;
        }

        return activeChildCount;
    }

    // 重新计算Grid的合适大小，并设置
    private void ResizeGrid()
    {
        // Only a fixed column count gives a known row count, so other constraint modes leave the
        // size alone.
        if (UnityEngine.UI.GridLayoutGroup.Constraint.FixedColumnCount != m_Grid.constraint)
        {
            return;
        }

        int lastColumnCount = m_Grid.constraintCount;
        // For example, 7 children in 3 columns give 3 rows. With cell height 100, spacing 10 and
        // top padding 5, the height is 300 + 20 + 5 = 325.
        int lastRowCount = Mathf.CeilToInt((float)m_ChildCount / (float)lastColumnCount);

        float realGridWidth = m_AdjustWidth ? m_Grid.cellSize.x * lastColumnCount + (lastColumnCount - 1) * m_Grid.spacing.x : m_GridRectTras.sizeDelta.x;
        float realGridHeight = m_AdjustHeight ? m_Grid.cellSize.y * lastRowCount + (lastRowCount - 1) * m_Grid.spacing.y + m_Grid.padding.top : m_GridRectTras.sizeDelta.y;

        m_GridRectTras.sizeDelta = new Vector2(realGridWidth, realGridHeight);
    }
}
