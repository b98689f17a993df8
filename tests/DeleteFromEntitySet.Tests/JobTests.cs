using System;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using DeleteFromEntitySet.Web;
using Xunit;

namespace DeleteFromEntitySet.Tests
{
    /// <summary>One test a job, through App as the plug-in starts it.</summary>
    public class JobTests
    {
        [Fact]
        public void Start_ShowsTheGridBusyThenFilledWithTheServicesArtists()
        {
            // With no typed lines the run holds only the two start pages, so LastPage is the page
            // printed once the queued start-up work has run.
            var run = AppRun.Start();

            Assert.Contains("RadGridView ArtistsGridView (busy)", run.Pages[0]);
            Assert.DoesNotContain("Name=", run.Pages[0]);
            Assert.DoesNotContain("(busy)", run.LastPage);
            foreach (var artist in run.Service.Rows("Artist"))
            {
                // A row prints its public properties joined by single spaces and ends the line, so
                // an artist with ArtistId 1 named AC/DC shows as "ArtistId=1 Name=AC/DC" followed
                // by a newline.
                Assert.Contains("ArtistId=" + artist["ArtistId"] + " Name=" + artist["Name"] + "\n", run.LastPage);
            }
        }

        [Fact]
        public void Delete_ThenSubmit_TheServiceNoLongerHoldsTheArtist()
        {
            // Row numbers count the printed rows from 0, and the assertions rely on row 6 of the
            // loaded grid being the artist with ArtistId 26, Azymuth.
            var run = AppRun.Start("ArtistsGridView Delete 6", "SubmitChangesButton Click");

            Assert.DoesNotContain(run.Service.Rows("Artist"), a => (int)a["ArtistId"] == 26);
            Assert.DoesNotContain("Azymuth", run.LastPage);
        }

        [Fact]
        public void Insert_ThenSubmit_TheServiceHoldsItUnderANewKey()
        {
            var run = AppRun.Start("ArtistsGridView Insert", "ArtistsGridView Set Name Led Zeppelin", "ArtistsGridView Commit", "SubmitChangesButton Click");

            // The page shows ArtistId=30 on the new row at index 8, so the key that the service
            // gave is also carried back into the client's row.
            Assert.Contains(run.Service.Rows("Artist"), a => (int)a["ArtistId"] == 30 && (string)a["Name"] == "Led Zeppelin");
            Assert.Contains("[8] ArtistId=30 Name=Led Zeppelin", run.LastPage);
        }

        [Fact]
        public void Edit_ThenSubmit_TheServiceHoldsTheNewName()
        {
            var run = AppRun.Start("ArtistsGridView Edit 0", "ArtistsGridView Set Name Back In Black", "ArtistsGridView Commit", "SubmitChangesButton Click");

            Assert.Equal("Back In Black", (string)run.Service.Rows("Artist").Single(a => (int)a["ArtistId"] == 1)["Name"]);
            // The space before [0] is where the in-edit mark "*" would stand, so this also checks
            // that Commit ended the edit.
            Assert.Contains(" [0] ArtistId=1 Name=Back In Black", run.LastPage);
        }

        [Fact]
        public void SubmitButton_IsEnabledOnlyWhileThereAreChanges()
        {
            var run = AppRun.Start("ArtistsGridView Edit 2", "ArtistsGridView Set Name Aerosmith Live", "SubmitChangesButton Click");

            Assert.Contains("SubmitChangesButton \"Submit Changes\" disabled", run.StartPage);
            // Pages[3] is the page after the second typed line, the Set, so by then the edited row
            // holds a change that the button reflects.
            Assert.Contains("SubmitChangesButton \"Submit Changes\" enabled", run.Pages[3]);
            Assert.Contains("SubmitChangesButton \"Submit Changes\" disabled", run.LastPage);
            Assert.Equal("Aerosmith Live", (string)run.Service.Rows("Artist").Single(a => (int)a["ArtistId"] == 3)["Name"]);
        }

        [Fact]
        public void SubmitAndRejectButtons_AreDisabledWhileASubmitIsUnderWay()
        {
            // The factory hooks Startup so that every property change of the page's view model
            // presses Submit and Reject again.
            Func<App> pressAgainWhileSubmitting = () =>
            {
                var app = new App();
                app.Startup += (sender, e) =>
                {
                    var page = app.RootVisual;
                    var model = (MyViewModel)page.DataContext;
                    // Post goes to the plug-in's dispatcher context, so both clicks run as queued
                    // dispatcher work after the change that raised them rather than inside the
                    // event handler; Click does nothing while a button is disabled.
                    model.PropertyChanged += (s, args) => SynchronizationContext.Current.Post(state =>
                    {
                        ((Button)page.FindName("SubmitChangesButton")).Click();
                        ((Button)page.FindName("RejectChangesButton")).Click();
                    }, null);
                };
                return app;
            };

            var run = AppRun.Start(pressAgainWhileSubmitting, "ArtistsGridView Insert", "ArtistsGridView Set Name Led Zeppelin", "ArtistsGridView Commit", "SubmitChangesButton Click");

            // Single proves that the extra Submit clicks sent the artist only once, and the last
            // page proves that the extra Reject click did not drop the row.
            Assert.Single(run.Service.Rows("Artist"), a => (string)a["Name"] == "Led Zeppelin");
            Assert.Contains("[8] ArtistId=30 Name=Led Zeppelin", run.LastPage);
        }

        [Fact]
        public void RejectButton_UndoesDeletesAddsAndEdits()
        {
            var run = AppRun.Start(
                "ArtistsGridView Delete 6",
                "ArtistsGridView Insert", "ArtistsGridView Set Name Led Zeppelin", "ArtistsGridView Commit",
                "ArtistsGridView Edit 0", "ArtistsGridView Set Name Back In Black", "ArtistsGridView Commit",
                "RejectChangesButton Click");

            // LastPage begins with the echoed "> RejectChangesButton Click" line and StartPage has
            // none, so EndsWith compares the page text alone.
            Assert.EndsWith(run.StartPage, run.LastPage);
            Assert.Contains("RejectChangesButton \"Reject Changes\" disabled", run.LastPage);
        }

        [Fact]
        public void Albums_ListedByArtist_AndMovedBySettingTheArtist()
        {
            var address = AppRun.FreeAddress();
            // This test runs on the test thread rather than the plug-in's UI thread, so it clears
            // whatever context the runner installed; the assertions read the loaded sets straight
            // away after Load.
            SynchronizationContext.SetSynchronizationContext(null);
            using (new ChinookService.ChinookService(address))
            {
                var context = new ChinookContext(new Uri(address + ChinookService.ChinookService.Path));
                context.Load(context.GetArtistsQuery());
                context.Load(context.GetAlbumsQuery());
                var acdc = context.Artists.Single(a => a.ArtistId == 1);
                var accept = context.Artists.Single(a => a.ArtistId == 2);
                var album = acdc.AlbumsView.Cast<Album>().First();

                Assert.Equal(new[] { "For Those About To Rock We Salute You", "Let There Be Rock" }, acdc.AlbumsView.Cast<Album>().Select(a => a.Title));
                Assert.Same(acdc, album.Artist);

                album.Artist = accept;

                Assert.Equal(2, album.ArtistId);
                Assert.Same(accept, album.Artist);
                Assert.DoesNotContain(album, acdc.AlbumsView.Cast<Album>());
                Assert.Contains(album, accept.AlbumsView.Cast<Album>());
            }
        }

        [Fact]
        public void ServiceUnreachable_TheFailedLoadIsReportedToThePage()
        {
            // Without a service the load fails, and the error reaches the page's script, which
            // AppRun captures from standard error.
            var run = AppRun.Start(false);

            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application ", run.Script);
            Assert.DoesNotContain("Name=", run.LastPage);
        }

        [Fact]
        public void WebContext_CurrentIsTheOneCreated()
        {
            var created = new WebContext();

            Assert.Same(created, WebContext.Current);
        }
    }
}
