/*
 * Measures the size a ContentSizeFitter would give a RectTransform without applying it. The layout
 * is rebuilt first so changes to children count. Each axis then takes the min size when it fits to
 * MinSize and the preferred size otherwise, including Unconstrained.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UITools
{
    public static Vector2 GetContentSizeFitterPreferredSize(this RectTransform rect, ContentSizeFitter contentSizeFitter)
    {
        //Need to ensure the layout is up to date in case children have changed
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);

        return new Vector2(
            HandleSelfFittingAlongAxis(0, rect, contentSizeFitter),
            HandleSelfFittingAlongAxis(1, rect, contentSizeFitter)
        );
    }

    private static float HandleSelfFittingAlongAxis(int axis, RectTransform rect, ContentSizeFitter contentSizeFitter)
    {
        ContentSizeFitter.FitMode fitting = (axis == 0 ? contentSizeFitter.horizontalFit : contentSizeFitter.verticalFit);
        if (fitting == ContentSizeFitter.FitMode.MinSize)
        {
            return LayoutUtility.GetMinSize(rect, axis);
        }
        else
        {
            return LayoutUtility.GetPreferredSize(rect, axis);
        }
    }
}
