/*
 * Computes top-left anchored positions for items placed row by row across a fixed column count,
 * and the full size of such a grid including its padding.
 */
using System.Collections.Generic;
using UnityEngine;

// Grille d'éléments ancrés en haut à gauche, rangés ligne par ligne.
public static class GridUtils
{
    public struct GridParameters
    {
        public Vector2 cellSize;
        public Vector2 spacing;
        public int columnCount;
        // Marges (gauche, droite, haut, bas), dans l'ordre de RectOffset
        public Vector4 padding;
        // Sens des lignes sur l'axe y : -1 vers le bas
        public int direction;

        public GridParameters(Vector2 pCellSize, Vector2 pSpacing, int pColumnCount, Vector4 pPadding = default(Vector4), int pDirection = -1)
        {
            cellSize = pCellSize;
            spacing = pSpacing;
            columnCount = pColumnCount;
            padding = pPadding;
            direction = pDirection;
        }
    }

    public static List<Vector2> GetPositionForItems(int pCount, GridParameters pParams)
    {
        List<Vector2> lPositions = new List<Vector2>();
        // A direction of 0 (the default struct value) is treated as -1, so rows still go downward.
        int lDirection = pParams.direction == 0 ? -1 : pParams.direction;
        for (int i = 0; i < pCount; i++)
        {
            // Example: 3 columns, cell 100x50, spacing 10x10, padding left 5 and top 8. Item 4 is
            // column 1, row 1, at x = 5 + 110 = 115 and y = -(8 + 60) = -68.
            int lColumn = i % pParams.columnCount;
            int lRow = i / pParams.columnCount;
            lPositions.Add(new Vector2(pParams.padding.x + lColumn * (pParams.cellSize.x + pParams.spacing.x),
                lDirection * (pParams.padding.z + lRow * (pParams.cellSize.y + pParams.spacing.y))));
        }
        return lPositions;
    }

    public static Vector2 GetGridSizeForParams(int pCount, GridParameters pParams)
    {
        int lColumns = Mathf.Min(pCount, pParams.columnCount);
        // Example: 7 items in 3 columns give 3 rows. With the cells above and padding (5,5,8,8),
        // the size is 10 + 300 + 20 = 330 by 16 + 150 + 20 = 186. Right and bottom padding only
        // count here.
        int lRows = Mathf.CeilToInt(pCount / (float)pParams.columnCount);
        return new Vector2(pParams.padding.x + pParams.padding.y + lColumns * pParams.cellSize.x + Mathf.Max(0, lColumns - 1) * pParams.spacing.x,
            pParams.padding.z + pParams.padding.w + lRows * pParams.cellSize.y + Mathf.Max(0, lRows - 1) * pParams.spacing.y);
    }
}
