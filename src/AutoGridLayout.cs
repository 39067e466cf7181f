/*
 * Grid layout that stretches its cells to fill the rect. It keeps the set column count when
 * m_IsColumn is true, and otherwise keeps the set row count. It derives the other count from the
 * child count and splits the space left after padding and spacing evenly. A set count of zero or
 * less becomes 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
[AddComponentMenu("Layout/Auto Grid Layout Group", 152)]
public class AutoGridLayout : GridLayoutGroup
{
    [SerializeField]
    private bool m_IsColumn = false;
    [SerializeField]
    private int m_Column = 1;
    [SerializeField]
    private int m_Row = 1;

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();

        float row;
        float column;

        if (m_IsColumn)
        {
            column = m_Column;

            if (column <= 0)
                column = 1;

            // The division is in floats before rounding up, so 7 children in 3 columns gives 2.33,
            // which becomes 3 rows.
            row = Mathf.CeilToInt(transform.childCount / column);
        }
        else
        {
            row = m_Row;

            if (row <= 0)
                row = 1;

            column = Mathf.CeilToInt(transform.childCount / row);
        }

        float height = rectTransform.rect.height - (row - 1) * spacing.y - (padding.top + padding.bottom);
        float width = rectTransform.rect.width - (column - 1) * spacing.x - (padding.right + padding.left);

        cellSize = new Vector2(width / column, height / row);
    }
}
