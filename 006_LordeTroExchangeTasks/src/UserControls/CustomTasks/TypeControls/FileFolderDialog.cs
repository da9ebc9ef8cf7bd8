namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
	using System.ComponentModel;
	using System.IO;
	using System.Windows.Forms;

	/// <summary>
	/// An open-file dialog that also lets the user pick a folder: the file name box starts as
	/// "Folder Selection", and accepting it returns the folder shown. SelectedPath is the folder
	/// of the choice; Dialog.FileName is the chosen file, or ends in "Folder Selection." for a folder.
	/// </summary>
	public class FileFolderDialog : Component
	{
		private const string FolderSelectionName = "Folder Selection.";

		private readonly OpenFileDialog _dialog = new OpenFileDialog();

		public OpenFileDialog Dialog
		{
			get { return _dialog; }
		}

		public string SelectedPath { get; set; }

		public DialogResult ShowDialog(IWin32Window owner)
		{
			_dialog.ValidateNames = false;
			_dialog.CheckFileExists = false;
			_dialog.CheckPathExists = true;
			if (!string.IsNullOrEmpty(SelectedPath) && Directory.Exists(SelectedPath))
			{
				_dialog.InitialDirectory = SelectedPath;
			}
			_dialog.FileName = FolderSelectionName;

			var result = _dialog.ShowDialog(owner);
			if (result == DialogResult.OK)
			{
				SelectedPath = Path.GetDirectoryName(_dialog.FileName);
			}
			return result;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_dialog.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
