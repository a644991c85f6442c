/*
 * Binds list data to a fixed set of pre-built cells and keeps their order and contents in step as
 * items are bought. The cells are the grid's child objects that carry an IListItem; they are
 * collected once into _cells, and their controllers are bound either from dictionary rows or from
 * DCListItem objects. ListItems holds the bound DCListItem data, which the lookup methods and
 * Refresh read to find entries that are not yet purchased. A purchase runs
 * AnimateUnpurchaseObjects: the cells below slide up while input is blocked, and the callback
 * usually ends in Refresh. m_currentIndex is a running counter that hands out UpgradeIndex values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DCListController : ItemListController {
  /// <summary>
  /// Next UpgradeIndex to hand out. ResetListCells sets it to 0; each bound cell then takes the
  /// value and increments it, while SetupUpgradeObjectCells carries on from wherever it was left.
  /// </summary>
  private int m_currentIndex;
  /// <summary>
  /// Data bound by SetupListCells(List&lt;DCListItem&gt;). The lookup methods index it directly, so
  /// it must be assigned before they are called.
  /// </summary>
  public List<DCListItem> ListItems;

  public int CurrentIndex { get { return m_currentIndex; } set { m_currentIndex = value; } }

  public override void SetupListCells (List<object> data, CellType cType) {
    CreateCells (data.Count);
    SetupUpgradeObjectCells (data);
  }

  public void SetupListCells (List<DCListItem> data)
  {
    // Fills _cells only on the first call; later calls reuse the same cells.
    CreateCells (data.Count);

    if (_cells != null && data != null)
    {
      List<IListItem> items = new List<IListItem>();
      // data[i] is read by cell position, so data needs at least as many entries as there are
      // cells.
      for (var i = 0; i < _cells.Count; i++)
      {
        DCListObjectController contr = _cells[i].GetComponent<DCListObjectController>();

        if (contr != null)
        {
          contr.SetData(data[i]);
          items.Add(contr);
        }
      }

      // Only cells that have a DCListObjectController go into Items, so a position in Items can
      // differ from the same position in _cells.
      Items = items;
      ListItems = data;
    }
  }

  protected void CreateCells(int cellCount)
  {
    // Runs once, when _cells is still null. Children without an IListItem component are not
    // counted as cells.
    if (_cells == null && grid != null)
    {
      _cells = new List<GameObject>();

      for(int i = 0; i < grid.transform.childCount; ++i)
      {
        Transform child = grid.transform.GetChild(i);
        var itemController = child.GetComponent<IListItem>();
        if (itemController != null)
        {
          _cells.Add(child.gameObject);
        }
      }
    }
  }

  /// <summary>
  /// Binds dictionary rows to cells by position. A non-null entry that is not a dictionary still
  /// puts its cell into Items, but leaves it unbound. Example: with the counter at 0 and three
  /// dictionary rows, the cells get UpgradeIndex 0, 1 and 2, and the counter ends at 3.
  /// </summary>
  void SetupUpgradeObjectCells (List<object> data)
  {
    if (_cells != null && data != null) {
      List<IListItem> items = new List<IListItem>();
      for (int i = 0; i < _cells.Count; i++) {
        IListItem contr = _cells [i].GetComponent (typeof(IListItem)) as IListItem;
        if (contr != null
            && data [i] != null) {
          Dictionary<string,object> dictData = data [i] as Dictionary<string,object>;
          if (dictData != null) {
            contr.SetData (dictData);
            ((contr as DCListObjectController)).UpgradeIndex = m_currentIndex;
            m_currentIndex++;
          }

          items.Add (contr);
        }
      }

      Items = items;
    }
  }

  /// <summary>
  /// Clears the purchased flag on every data entry, then rebinds the cells in order to
  /// ListItems[0], [1] and so on. Cells beyond the end of ListItems get null from GetDataFromIndex
  /// and are left as they were.
  /// </summary>
  public override void ResetListCells (bool reset = false)
  {
    m_currentIndex = 0;

    if (ListItems != null)
    {
      for(int i = 0; i < ListItems.Count; ++i)
      {
        ListItems[i].ResetData();
      }
    }

    if (_cells != null) {
      for (int i = 0; i < _cells.Count; i++) {
        IListItem contr = _cells [i].GetComponent (typeof(IListItem)) as IListItem;
        if (contr != null) {
          DCListItem data = GetDataFromIndex (m_currentIndex);
          if (data != null) {
            (contr as DCListObjectController).ResetData ();
            (contr as DCListObjectController).SetData (data);
            ((contr as DCListObjectController)).UpgradeIndex = m_currentIndex;
            m_currentIndex++;
            // Puts the hierarchy back in cell order, since Refresh and the purchase animation move
            // cells around.
            _cells[i].transform.SetSiblingIndex(i);
          }
        }
      }
    }
  }

  /// <summary>
  /// Walks two cursors: i over the cells and index over the data, skipping purchased entries.
  /// Example: with purchased flags [T,F,T,F,F] and three cells, the cells get entries 1, 3 and 4.
  /// When the data runs out, the remaining cells stay hidden.
  /// </summary>
  public void Refresh ()
  {
    if (ListItems != null) {
      int index = 0;
      for (int i = 0; i < Items.Count; ++i)
      {
        ((DCListObjectController)Items[i]).Hide ();
        while (index < ListItems.Count) {
          if (ListItems [index].IsPurchased) {
            index++;
            continue;
          }

          (Items [i] as DCListObjectController).transform.SetSiblingIndex (i);
          ((DCListObjectController)Items [i]).SetData (ListItems [index]);
          index++;
          break;
        }
      }
    }
  }

  public DCListItem GetDataFromIndex (int index)
  {
    // An index past the end returns null instead of throwing.
    if (index < ListItems.Count) {
      return ListItems [index];
    }

    return null;
  }

  public DCListItem GetNextDataFromIndex (int index)
  {
    // The scan includes the start index itself.
    for (int i = index; i < ListItems.Count; ++i) {
      if (!ListItems [i].IsPurchased) {
        return ListItems [i];
      }
    }

    return null;
  }

  /// <summary>
  /// Returns the first unpurchased entry that no cell is already showing. It matches item.Index
  /// against each controller's UpgradeIndex, which SetData(DCListItem) copies from data.Index.
  /// </summary>
  public DCListItem GetNextUpgradeData() {
    for (int i = 0; i < ListItems.Count; i++)
    {
      DCListItem item = ListItems[i];
      if (item.IsPurchased)
      {
        continue;
      }

      bool alreadyActive = false;
      for (int j = 0; j < Items.Count; j++)
      {
        // alreadyActive is overwritten on each pass, so the break on the first match is what keeps
        // a true value.
        alreadyActive = (item.Index == ((DCListObjectController)Items[j]).UpgradeIndex);
        if (alreadyActive)
        {
          break;
        }
      }

      if (!alreadyActive)
      {
        return item;
      }
    }
    return null;
  }

  /// <summary>
  /// Counts this object's direct children that are active. True only when exactly one is still
  /// showing.
  /// </summary>
  public bool IsLastObject ()
  {
    int activeCount = 0;
    for (int i = 0; i < transform.childCount; i++) {
      if (transform.GetChild (i).gameObject.activeInHierarchy) {
        activeCount++;
      }
    }

    return activeCount == 1;
  }

  public void AnimateUnpurchaseObjects(Transform purchased, System.Action actionAfterAnimation) {

    // Unity cannot start a coroutine on an inactive GameObject, so no animation runs and the
    // callback is never invoked in that case.
    if(gameObject.activeInHierarchy)
    {
      StartCoroutine(DoAnimation(purchased, actionAfterAnimation));
    }
  }

  System.Collections.IEnumerator DoAnimation(Transform purchased, System.Action actionAfterAnimation)
  {
    // Needs a VerticalLayoutGroup on this object and a ScrollRect above it in the hierarchy.
    var layoutGroup = GetComponent<VerticalLayoutGroup>();
    var scrollRect = GetComponentInParent<ScrollRect>();

    ClickerUIController uiController = ClickerGameController.Instance._clickerUIController;
    uiController.BlockInput();

    // With the layout group off, the manual localPosition changes below are not overwritten;
    // scrolling is frozen for the duration.
    layoutGroup.enabled = false;
    scrollRect.enabled = false;

    DCListItem nextItem = GetNextUpgradeData();
    if (nextItem != null)
    {
      // The bought cell is reused for the next entry and placed one row below the last child.
      // Example: last child at y -300, height 100, spacing 10 gives y -410.
      purchased.GetComponent<DCListObjectController>().SetData(nextItem);
      var last = transform.GetChild(transform.childCount - 1);
      purchased.localPosition = new Vector3(
        last.localPosition.x,
        last.localPosition.y - last.GetComponent<RectTransform>().rect.size.y - layoutGroup.spacing,
        last.localPosition.z
      );
      purchased.gameObject.SetActive (true);
    }
    else
    {
      purchased.gameObject.SetActive (false);
    }

    // This cell and every sibling after it are the rows that slide.
    int childIndex = purchased.GetSiblingIndex();
    float timeAccum = 0.0f;
    // Example: a cell height of 100 and spacing of 10 give 100 + 100 - 10 = 190 units in total.
    float totalHeight = purchased.GetComponent<RectTransform>().rect.size.y + purchased.GetComponent<RectTransform>().rect.size.y - layoutGroup.spacing;
    float totalMovement = 0f;

    // Runs for about 0.33 seconds. timeAccum goes up by the fraction of the duration per frame, so
    // it reaches 1 at the end.
    while (timeAccum < 1f)
    {
      float delta = Time.deltaTime / 0.33f;
      timeAccum += delta;
      float movement = totalHeight * delta;
      // Once the full distance has been covered, the remaining frames until timeAccum reaches 1
      // move nothing.
      if (totalMovement == totalHeight) {
        movement = 0f;
      } else {
        totalMovement += movement;
        // Once the running total passes totalHeight, this frame's step is cut to what was left.
        if (totalMovement > totalHeight) {
          movement -= totalMovement - totalHeight;
          totalMovement = totalHeight;
        }
      }

      for (int i = childIndex; i < transform.childCount; i++)
      {
        var child = transform.GetChild(i);
        child.localPosition = new Vector3(
          child.localPosition.x,
          child.localPosition.y + movement,
          child.localPosition.z
        );
      }
      yield return null;
    }

    // Turning the layout group back on lets it re-place the children by sibling order.
    scrollRect.enabled = true;
    layoutGroup.enabled = true;

    uiController.UnblockInput();

    if (actionAfterAnimation != null)
    {
      actionAfterAnimation();
    }

    yield break;
  }
}
