/*
 * Shows one item in the scroll view. Hovering marks its id as focused in ScrollViewManager and
 * plays its sound; clicking locks that focus and opens GameManager's confirmation popup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemFrame : MonoBehaviour, IPointerEnterHandler
{
    public Image itemImage;
    public Image rulerImage;
    public Image icon1Image;
    public Image icon2Image;
    public AudioClip itemSound;
    public int id;

    private AudioSource audioSource;

    public void SetupItemFrame(Sprite img, Sprite rulerImg, Sprite icon1Img, Sprite icon2Img, AudioClip sound, int id)
    {
        itemImage.sprite = img;
        rulerImage.sprite = rulerImg;
        icon1Image.sprite = icon1Img;
        icon2Image.sprite = icon2Img;
        itemSound = sound;
        // The AudioSource is fetched here, so SetupItemFrame must run before any pointer enter.
        audioSource = GetComponent<AudioSource>();
        this.id = id;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        FindObjectOfType<ScrollViewManager>().SetFocusedItemIndex(id);
        audioSource.PlayOneShot(itemSound);
    }

    public void OnClick()
    {
        FindObjectOfType<ScrollViewManager>().ToggleFocusedItemLock(true);
        FindObjectOfType<GameManager>().ConfirmItemPopup();
    }

    public int GetId()
    {
        return id;
    }
}
