namespace LordeTro.Forms.Interfaces
{
    /// <summary>
    /// Edits the value of one rule element in a dialog and returns the new value (or the old one,
    /// or null, as the editor decides).
    /// </summary>
    public interface IRuleElementEditor
    {
        object Edit(object data, string title, bool readOnly);
    }
}
