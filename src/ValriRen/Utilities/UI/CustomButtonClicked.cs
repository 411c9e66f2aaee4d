namespace ValriRen.Utilities.UI
{
    /// <summary>
    /// Raised by CustomButton when the mouse is released over its picture box.
    /// </summary>
    public delegate void CustomButtonClicked(object sender);
}
