// Stand-in for Telerik's RadGridView, found through the telerik xmlns. It is printed as text: its
// busy state and a row per item, the columns being the item's public properties but those marked
// [Display(AutoGenerateField = false)]. The user's grid actions (Delete, Insert, Edit, Set, Commit,
// Cancel) go through the bound source's IEditableCollectionView.
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;

    public class RadGridView : FrameworkElement
    {
        private string error;

        public IEnumerable ItemsSource { get; set; }

        public bool IsBusy { get; set; }

        protected override string Header => base.Header + (IsBusy ? " (busy)" : "");

        private IEditableCollectionView View => (IEditableCollectionView)ItemsSource;

        private object RowInEdit => View.CurrentAddItem ?? View.CurrentEditItem;

        public void Delete(int row)
        {
            View.Remove(Row(row));
        }

        public void Insert()
        {
            View.AddNew();
        }

        public void Edit(int row)
        {
            View.EditItem(Row(row));
        }

        /// <summary>Sets a cell of the row in edit; a value that fails validation is shown on the row, which stays in edit.</summary>
        public void Set(string column, string value)
        {
            var item = RowInEdit ?? throw new InvalidOperationException("No row is in edit.");
            var property = item.GetType().GetProperty(column);
            try
            {
                property.SetValue(item, Convert.ChangeType(value, property.PropertyType), BindingFlags.DoNotWrapExceptions, null, null, CultureInfo.InvariantCulture);
                error = null;
            }
            catch (ValidationException e)
            {
                error = e.Message;
            }
        }

        public void Commit()
        {
            error = null;
            if (View.IsAddingNew)
            {
                View.CommitNew();
            }
            else
            {
                View.CommitEdit();
            }
        }

        public void Cancel()
        {
            error = null;
            if (View.IsAddingNew)
            {
                View.CancelNew();
            }
            else
            {
                View.CancelEdit();
            }
        }

        public override void Print(TextWriter output, string indent)
        {
            base.Print(output, indent);
            int index = 0;
            foreach (var item in ItemsSource ?? new object[0])
            {
                var columns = item.GetType().GetProperties()
                    .Where(p => p.GetCustomAttribute<DisplayAttribute>()?.GetAutoGenerateField() != false)
                    .Select(p => p.Name + "=" + p.GetValue(item));
                var inEdit = item == RowInEdit;
                output.WriteLine(indent + "  " + (inEdit ? "*" : " ") + "[" + index++ + "] " + string.Join(" ", columns));
                if (inEdit && error != null)
                {
                    output.WriteLine(indent + "     ! " + error);
                }
            }
        }

        private object Row(int row)
        {
            return ItemsSource.Cast<object>().ElementAt(row);
        }
    }
}
