/*
 * UI vertex effect that tints a graphic with a vertical gradient. It first finds the lowest and
 * highest vertex y, then colours each vertex by its relative height, from bottomColor at the
 * lowest to topColor at the highest.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseVertexEffect
{
    [SerializeField]
    public Color topColor = Color.white;

    [SerializeField]
    public Color bottomColor = Color.black;

    public override void ModifyVertices(List<UIVertex> vertexList)
    {
        if (!IsActive() || vertexList.Count == 0)
        {
            return;
        }

        int count = vertexList.Count;

        float bottomY = vertexList[0].position.y;
        float topY = vertexList[0].position.y;

        for (int i = 1; i < count; i++)
        {
            float y = vertexList[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        float ySize = topY - bottomY;

        for (int i = 0; i < count; i++)
        {
            UIVertex uiVertex = vertexList[i];
            // For example, with bottomY 0 and topY 20, a vertex at y 5 gets the colour a quarter
            // of the way from bottomColor to topColor.
            uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / ySize);
            vertexList[i] = uiVertex;
        }
    }
}
