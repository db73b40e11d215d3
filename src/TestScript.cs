using UnityEngine;

/// <summary>
/// Sorting-order helper on sprite and animator objects: draws nearer objects (lower z) over farther
/// ones by setting its renderers' sortingOrder from the depth whenever that changes, while the
/// sort is on.
/// </summary>
public class TestScript : MonoBehaviour
{
    public int sortingOrderNum;
    bool ifSort = true;

    void Awake()
    {
        SetOrder(DepthOrder());
    }

    void LateUpdate()
    {
        if (ifSort && DepthOrder() != sortingOrderNum)
        {
            SetOrder(DepthOrder());
        }
    }

    int DepthOrder()
    {
        return Mathf.RoundToInt(-transform.position.z * 100f);
    }

    void SetOrder(int order)
    {
        sortingOrderNum = order;
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            r.sortingOrder = order;
        }
    }

    public void EnableLayerSort(bool ifSort)
    {
        this.ifSort = ifSort;
    }

    /// <summary>
    /// Stops sorting and puts the renderers at someInt (e.g. -500: behind everything).
    /// </summary>
    public void turnOFF(int someInt)
    {
        ifSort = false;
        SetOrder(someInt);
    }

    public void turnON()
    {
        ifSort = true;
        SetOrder(DepthOrder());
    }
}
