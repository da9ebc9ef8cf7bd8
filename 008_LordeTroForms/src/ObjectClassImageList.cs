namespace LordeTro.Forms
{
    using Infrastructure;
    using System.Windows.Forms;

    /// <summary>
    /// One image list shared by every caller; images are picked by position, so the order of the
    /// adds is the index each object kind relies on.
    /// </summary>
    public static class ObjectClassImageList
    {
        private static ImageList imageList = CreateImageList();

        private static ImageList CreateImageList()
        {
            var imageList = new ImageList();
            // Duplicate icons keep the positions aligned: kinds that share a picture still need
            // their own slot, so removing a repeat shifts every later index.
            imageList.Images.Add(Resources.database);
            imageList.Images.Add(Resources.function);
            imageList.Images.Add(Resources.function);
            imageList.Images.Add(Resources.table);
            imageList.Images.Add(Resources.column);
            imageList.Images.Add(Resources.column);
            imageList.Images.Add(Resources.exception);
            imageList.Images.Add(Resources.exception);
            imageList.Images.Add(Resources.column);
            imageList.Images.Add(Resources.expr);
            imageList.Images.Add(Resources.behaviour);
            return imageList;
        }

        public static ImageList GetImageList()
        {
            return imageList;
        }
    }
}
