namespace App
{
    internal sealed partial class RecipientEditorForm
    {
    }
}
