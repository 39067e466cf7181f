using System;
using UnityEngine;

/// <summary>
/// The reel's pointer.
/// </summary>
public class ItemIndicator : MonoBehaviour
{
    /// <summary>
    /// The data of the reel element under the pointer: the one nearest to it along the reel.
    /// </summary>
    public ItemData GetCurrentItemData()
    {
        ScrollViewPoolElement nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (var element in CaseOpeningViewController.Instance.poolElements)
        {
            float distance = Math.Abs(element.transform.position.x - transform.position.x);
            if (distance < nearestDistance)
            {
                nearest = element;
                nearestDistance = distance;
            }
        }
        return nearest.GetComponent<ItemIcon>().itemData;
    }
}
