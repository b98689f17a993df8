// Stand-in for Silverlight's System.ComponentModel.IEditableCollectionView, which .NET has no
// counterpart of outside the Windows desktop: the members that EntityCollectionViewBase implements.
namespace System.ComponentModel
{
    public interface IEditableCollectionView
    {
        NewItemPlaceholderPosition NewItemPlaceholderPosition { get; set; }

        bool CanAddNew { get; }

        bool IsAddingNew { get; }

        object CurrentAddItem { get; }

        bool CanRemove { get; }

        bool CanCancelEdit { get; }

        bool IsEditingItem { get; }

        object CurrentEditItem { get; }

        object AddNew();

        void CommitNew();

        void CancelNew();

        void Remove(object item);

        void RemoveAt(int index);

        void EditItem(object item);

        void CommitEdit();

        void CancelEdit();
    }

    public enum NewItemPlaceholderPosition
    {
        None,
        AtBeginning,
        AtEnd,
    }
}
