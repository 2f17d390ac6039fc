/*
 * Fills a scroll view with one ItemFrame per item and tracks the focused item by its id, not its
 * position. Focus is shown by scaling the matching frame to 1.1 and resetting it to 1 before focus
 * moves. A lock makes SetFocusedItemIndex ignore changes.
 */
using UnityEngine;
using NaughtyAttributes;

public class ScrollViewManager : MonoBehaviour
{
    public GameObject itemFramePrefab;
    public RectTransform content;

    bool lockFocusedItem;

    [SerializeField]
    int focusedItem;

    void Start()
    {
        SetFocusFX();
    }

    public void SetupScrollView(Item[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            // Frames are parented to content, which FindFocusedItem later searches.
            var newItem = Instantiate(itemFramePrefab, this.transform.position, Quaternion.identity, content);
            newItem.GetComponent<ItemFrame>().SetupItemFrame(
                items[i].sprite,
                items[i].rulerSprite,
                items[i].iconOneSprite,
                items[i].iconTwoSprite,
                items[i].sound,
                items[i].GetId()
            );
        }
    }

    public int GetFocusedItemIndex()
    {
        return focusedItem;
    }

    public void SetFocusedItemIndex(int itemIndex)
    {
        // While locked, the call is dropped entirely, so the current frame keeps its enlarged
        // scale.
        if (lockFocusedItem) return;

        // The old frame must be shrunk before focusedItem changes, because lookup goes by the
        // current id.
        RemoveFocusFX();

        focusedItem = itemIndex;

        SetFocusFX();
    }

    void SetFocusFX()
    {
        //find
        var focusedFrame = FindFocusedItem();

        if (!focusedFrame) return;

        focusedFrame.gameObject.transform.localScale = new Vector2(1.1f, 1.1f);
    }

    void RemoveFocusFX()
    {
        //find
        var focusedFrame = FindFocusedItem();

        if (!focusedFrame) return;

        focusedFrame.gameObject.transform.localScale = new Vector2(1f, 1f);
    }

    public void RemoveFocusedItem()
    {
        var focusedFrame = FindFocusedItem();

        if (!focusedFrame) return;

        Destroy(focusedFrame.gameObject);
    }

    public ItemFrame FindFocusedItem()
    {
        var itemFrames = content.GetComponentsInChildren<ItemFrame>();

        foreach (var item in itemFrames)
        {
            // Matches on the frame's id, not its child order: focusedItem 3 finds the frame set up
            // with id 3 wherever it sits.
            if (item.GetId() == focusedItem)
            {
                return item;
            }
        }

        return null;
    }

    public void ToggleFocusedItemLock(bool toggle)
    {
        lockFocusedItem = toggle;
    }
}
