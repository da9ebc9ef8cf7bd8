/*
 * Builds one FieldViewModel per task field, then runs three passes in order: link parents and
 * children, compute each enabled state, and spread the icon flag. The order matters because
 * SetEnabled reads the parent links. The collection also keeps NoUniqueParameterSelected,
 * recomputing it and notifying bound views whenever a selection changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using LordeTro.ExchangeTasks.Models.CustomTasks;
using LordeTro.ExchangeTasks.Models.CustomTasks.Fields;

namespace LordeTro.ExchangeTasks.ViewModels.CustomTasks
{
	public class FieldViewModelCollection: INotifyPropertyChanged
	{
		private bool _displayIcons;

		public Collection<FieldViewModel> Items { get; private set; }

		public FieldViewModelCollection(CustomTask task)
		{
			Items = new Collection<FieldViewModel>();

			foreach (var field in task.Fields)
			{
				Items.Add(new FieldViewModel(field, this));
				if (field.Icon != null)
					_displayIcons = true;
			}

			foreach (var fieldView in Items)
			{
				var view = fieldView;
				// The parent is matched by exact, case-sensitive name, and the first match wins
				// among duplicate names. Each field is then offered every item as a possible
				// child.
				fieldView.SetParent(Items.FirstOrDefault(b => b.Name == view.ParentName));
				foreach (var childViewModel in Items)
				    fieldView.AddChildren(childViewModel);
			}

			// Enabled state is computed only after every link exists, so a child listed before its
			// parent still sees the parent's state.
			foreach (var fieldView in Items)
			{
				fieldView.SetEnabled();
			}

			foreach (var fieldView in Items)
			{
				fieldView.SetDisplayIcons(_displayIcons);
			}
		}

		public void UpdateData()
		{
			foreach (var fieldView in Items)
			{
				fieldView.UpdateData();
			}
            SetUniqueParameterSelected();
		}

        public bool NoUniqueParameterSelected { get; set; }

	    public void SetUniqueParameterSelected()
		{
			// True when no item reports IsUniqueSelected, which includes an empty collection.
			NoUniqueParameterSelected = !Items.Any(b => b.IsUniqueSelected);
			RaisePropertyChanged("NoUniqueParameterSelected");
		}

        public event PropertyChangedEventHandler PropertyChanged;

        void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
	            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
