/*
 * Swaps the button's background image on mouse events: the hover image on enter, the pressed image
 * on down, and on up the hover image or the first background image, depending on where the pointer
 * is released.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A flat button drawn by images: its background image normally, PressedImage while pressed and
/// HoverImage while the mouse is over it.
/// </summary>
public class ImageButton : Button
{
    private Image normalImage;
    /// <summary>
    /// While this is set, entering and leaving keep the pressed image in place.
    /// </summary>
    private bool pressed;

    public Image PressedImage { get; set; }

    public Image HoverImage { get; set; }

    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
        if (!pressed)
        {
            ShowImage(HoverImage);
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        if (!pressed)
        {
            ShowImage(normalImage);
        }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        pressed = true;
        ShowImage(PressedImage);
        base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        pressed = false;
        ShowImage(ClientRectangle.Contains(e.Location) ? HoverImage : normalImage);
        base.OnMouseUp(e);
    }

    private void ShowImage(Image image)
    {
        // The image shown before any swap is kept once, so later swaps can return to it.
        if (normalImage == null)
        {
            normalImage = BackgroundImage;
        }
        if (image != null)
        {
            BackgroundImage = image;
        }
    }
}
