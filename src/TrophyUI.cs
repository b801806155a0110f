/*
 * Lays out trophies as a paged list: CreateItems builds one MSItemTrophy per entry in
 * TrophyDetails, bound to the first player. Open rebuilds the items and shows page 0. OnNavigate
 * works out the page of the selected item, and SetPage activates only that page's items.
 * currentPage is shared between these calls and lets SetPage skip work when the page has not
 * changed.
 */
using UnityEngine;

public class TrophyUI : ManyScreensCanvas
{
    public int itemsPerPage = 8;

    private int currentPage= -1;

    protected override void CreateItems()
    {
        // With no players there is nothing to track, so no items are created.
        if (GameController.instance.playerObjs.Length == 0)
            return;

        base.CreateItems();

        var trophies = UnitySingleton<TrophyDetails>.instance.trophyDetails;
        for (int i = 0; i < trophies.Length; i++)
        {
            var trophy = trophies[i];
            // The array index is cast directly to the trophy enum, so TrophyDetails must list
            // trophies in enum order.
            var index = (Constants.Trophies)i;

            var trophyButton = CreateAndAddItem();
            trophyButton.itemNumber = i;
            var setTrophy = (trophyButton as MSItemTrophy);
            setTrophy.SetTrophy(index, trophy, GameController.instance.playerObjs[0]);
           
        }
    }

    protected override void Open(bool back, bool instant = false)
    {
        ClearItems();
        Init();
        // Resetting to -1 forces SetPage(0) to apply even when page 0 was showing before the items
        // were rebuilt.
        currentPage = -1;
        SetPage(0);
        base.Open(back, instant);
    }

    protected override void OnNavigate()
    {
        base.OnNavigate();
        var item = currentItem;
        // Integer division gives the page, e.g. item 13 with 8 per page is on page 1.
        var page = item.itemNumber / itemsPerPage;
        Debug.Log(item.itemNumber);
        SetPage(page);
    }

    void SetPage(int p)
    {
        Debug.Log(p);
        if (p != currentPage)
        {
            currentPage = p;
            // Page 2 with 8 per page shows items 16 through 23 and deactivates every other item.
            var start = itemsPerPage * currentPage;
            var end = start + itemsPerPage;

            for (int i = 0; i < items.Length; i++)
            {
                if(i < start || i >= end)
                {
                    items[i].gameObject.SetActive(false);
                }
                else
                {
                    items[i].gameObject.SetActive(true);
                }
            }
        }
    }
}
