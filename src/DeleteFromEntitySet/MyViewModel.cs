/*
 * Exposes a bindable view of the context's Artists entity set, plus commands that submit or reject
 * pending changes. The context's PropertyChanged events drive the IsLoading flag and make both
 * commands check again whether they can run. The first read of Artists creates the view and starts
 * the load; later reads return the same view.
 */
namespace DeleteFromEntitySet
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using DeleteFromEntitySet.Web;
    using Microsoft.Practices.Composite.Presentation.Commands;
    using Telerik.Windows.Controls;

    public class MyViewModel : ViewModelBase
    {
        private readonly ChinookContext context;
        private EntityCollectionViewBase<Artist> artists;
        private bool isLoading;

        public ActionCommand SubmitChangesCommand { get; private set; }
        public ActionCommand RejectChangesCommand { get; private set; }

        public MyViewModel()
        {
            context = new ChinookContext();
            context.PropertyChanged += OnContextPropertyChanged;
            // Both commands are enabled only while the context reports pending changes and no submit
            // is under way.
            SubmitChangesCommand = new ActionCommand(() => context.SubmitChanges(), () => context.HasChanges && !context.IsSubmitting);
            RejectChangesCommand = new ActionCommand(() => context.RejectChanges(), () => context.HasChanges && !context.IsSubmitting);
        }

        /// <summary>
        /// Only three context property names are handled; all other change notifications are
        /// ignored.
        /// </summary>
        private void OnContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsLoading")
            {
                IsLoading = context.IsLoading;
            }
            else if (e.PropertyName == "IsSubmitting")
            {
                // IsLoading also mirrors IsSubmitting, so a single flag covers both loads and
                // submits, and whichever notification arrives last sets it.
                IsLoading = context.IsSubmitting;
                // A submit starting or ending changes the result of both commands' CanExecute
                // delegates, so both must be checked again.
                SubmitChangesCommand.RaiseCanExecuteChanged();
                RejectChangesCommand.RaiseCanExecuteChanged();
            }
            else if (e.PropertyName == "HasChanges")
            {
                SubmitChangesCommand.RaiseCanExecuteChanged();
                RejectChangesCommand.RaiseCanExecuteChanged();
            }
        }

        public System.Collections.IEnumerable Artists
        {
            get
            {
                // The load runs asynchronously, so the view starts empty and fills as
                // context.Artists receives the loaded entities.
                if (artists == null)
                {
                    artists = new EntitySetCollectionView<Artist>(context.Artists);
                    context.Load(context.GetArtistsQuery());
                }

                return artists;
            }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            private set
            {
                // Assigning the current value raises no IsLoading notification.
                if (isLoading != value)
                {
                    isLoading = value;
                    OnPropertyChanged("IsLoading");
                }
            }
        }
    }
}
