using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of a screen that lists items in a grid: the venue pages with their rooms, the perk lists and
/// the shop. The subclass or the owning manager fills Items; the cells are the grid's children.
/// </summary>
public class ItemListController : MonoBehaviour
{
    public enum CellType
    {
        ShopObject
    }

    public GameObject grid;

    protected List<GameObject> _cells;

    public List<IListItem> Items { get; set; }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void SetupListCells(List<object> data, CellType cType)
    {
    }

    public virtual void ResetListCells(bool reset = false)
    {
    }

    /// <summary>
    /// Lays the grid out again after cells were bought, shown or hidden: turning the layout group
    /// off and on makes it place the active cells afresh. The cells are placed at once, animate or
    /// not.
    /// </summary>
    public void UpdateGrid(bool animate)
    {
        if (grid != null)
        {
            LayoutGroup layout = grid.GetComponent<LayoutGroup>();
            if (layout != null)
            {
                layout.enabled = false;
                layout.enabled = true;
            }
        }
    }
}
