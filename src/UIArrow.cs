/*
 * Holds a static reference to the menu arrow and swaps its normal and pressed sprites between up
 * and down states.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIArrow : MonoBehaviour
{
    public static UIArrow Instance;

    public Sprite ArrowUp;
    public Sprite ArrowUpPressed;
    public Sprite ArrowDown;
    public Sprite ArrowDownPressed;
    /// <summary>
    /// Starts true in Start; UIController flips it each time the menus are extended or shrunk.
    /// </summary>
    public bool IsContractive;
    
    Image arrowImage;
    Button arrowBtn;
    
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        IsContractive = true;
        arrowImage = GetComponent<Image>();
        arrowBtn = GetComponent<Button>();
    }

    public void ChangeSpriteTo(string dir)
    {
        if (dir == "up")
        {
            arrowImage.sprite = ArrowUp;
            // The new SpriteState sets only the pressed sprite, so the button's other state
            // sprites become empty.
            arrowBtn.spriteState = new SpriteState { pressedSprite = ArrowUpPressed };
        }
        else if (dir == "down")
        {
            arrowImage.sprite = ArrowDown;
            arrowBtn.spriteState = new SpriteState { pressedSprite = ArrowDownPressed };
        }
    }
}
