/*
 * Narrower tests of the rules that the page jobs rest on: cancelling an add or an edit, the length
 * limit on a name, how a refused submit reaches the page's script, and the collection view and
 * command classes used directly. The view tests build an EntitySetCollectionView over artists
 * loaded from a ChinookService replacement that is disposed right after the load, so they work
 * only on what the context already holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DeleteFromEntitySet.Web;
using Microsoft.Practices.Composite.Presentation.Commands;
using Xunit;

namespace DeleteFromEntitySet.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void CancelNew_DropsTheAddedRow()
        {
            var run = AppRun.Start("ArtistsGridView Insert", "ArtistsGridView Set Name Led Zeppelin", "ArtistsGridView Cancel");

            // LastPage starts with the echoed typed line, so EndsWith compares only the page text
            // against the start page.
            Assert.EndsWith(run.StartPage, run.LastPage);
        }

        [Fact]
        public void OverLongName_IsRefusedAndTheRowStaysInEdit_CancelEditRestoresTheName()
        {
            // 121 characters is one over the limit of 120 that the error message names.
            var run = AppRun.Start("ArtistsGridView Edit 0", "ArtistsGridView Set Name " + new string('x', 121), "ArtistsGridView Set Name Back In Black", "ArtistsGridView Cancel");

            // Pages[3] follows the over-long Set; the row keeps Name=AC/DC and its "*" mark, and
            // the error line is printed under it.
            Assert.Contains("*[0] ArtistId=1 Name=AC/DC\n           ! The field Name must be a string with a maximum length of 120.", run.Pages[3]);
            Assert.Contains("*[0] ArtistId=1 Name=Back In Black", run.Pages[4]);
            Assert.EndsWith(run.StartPage, run.LastPage);
        }

        [Fact]
        public void RefusedSubmit_IsReportedThroughAppsHandler_WithTheMessageEscaped()
        {
            // Row 0 is artist 1, which an album still refers to, so the service refuses the delete
            // when the submit sends it.
            var run = AppRun.Start("ArtistsGridView Delete 0", "SubmitChangesButton Click");

            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application The artist 1 can't be deleted: the album 'For Those About To Rock We Salute You' still refers to it.", run.Script);
            Assert.EndsWith("\");", run.Script.TrimEnd('\n'));
            // Eval writes the script with WriteLine, so only its final newline is trimmed; after
            // that no newline may remain, which shows any newline in the message was escaped.
            Assert.DoesNotContain("\n", run.Script.TrimEnd('\n'));
            Assert.Contains(run.Service.Rows("Artist"), a => (int)a["ArtistId"] == 1);
        }

        [Fact]
        public void RemovingVeto_KeepsTheEntity_InRemoveRemoveAtAndClear()
        {
            var view = LoadedArtists(out var context);
            var azymuth = view.Single(a => a.ArtistId == 26);
            // The handler cancels the removal of Azymuth alone, so every other artist can still be
            // removed.
            view.Removing += (sender, e) => e.Cancel = e.Entity == azymuth;

            Assert.False(view.Remove(azymuth));
            view.RemoveAt(view.IndexOf(azymuth));
            view.Clear();

            Assert.Equal(new[] { azymuth }, view.ToArray());
            // Remove, RemoveAt and Clear all honour the veto, and the removals that went through
            // also left the context's Artists set, not just the view.
            Assert.Equal(new[] { azymuth }, context.Artists.ToArray());
        }

        [Fact]
        public void AddNew_WhileAdding_CommitsThePendingItem()
        {
            var view = LoadedArtists(out var context);
            var committed = new List<Artist>();
            view.CommittedNew += (sender, e) => committed.Add(e.Entity);
            var first = (Artist)view.AddNew();
            first.Name = "Led Zeppelin";

            // A second AddNew while the first item is still pending commits the first item,
            // raising CommittedNew, so the following CancelNew drops only the second item.
            var second = view.AddNew();
            view.CancelNew();

            Assert.Equal(new[] { first }, committed);
            Assert.Contains(first, view);
            Assert.DoesNotContain(second, view);
        }

        [Fact]
        public void EditItem_OfAnObjectThatIsNotAnEntity_Throws()
        {
            var view = LoadedArtists(out var context);

            // A string is not an entity, so the view refuses to edit it.
            Assert.Throws<ArgumentException>(() => view.EditItem("AC/DC"));
        }

        [Fact]
        public void Command_WithBothDelegatesNull_Throws_WithOnlyACondition_ExecutesNothing()
        {
            Assert.Throws<ArgumentNullException>(() => new ActionCommand(null, null));
            Assert.Throws<ArgumentNullException>(() => new DelegateCommand<object>(null, null));
            // A command with only a condition runs nothing and does not throw when executed.
            new ActionCommand(null, () => true).Execute(null);
        }

        private static EntitySetCollectionView<Artist> LoadedArtists(out ChinookContext context)
        {
            var address = AppRun.FreeAddress();
            // Clears the runner's context on this thread before the context is created and the
            // artists are loaded.
            SynchronizationContext.SetSynchronizationContext(null);
            using (new ChinookService.ChinookService(address))
            {
                context = new ChinookContext(new Uri(address + ChinookService.ChinookService.Path));
                context.Load(context.GetArtistsQuery());
            }
            // The service is already disposed here, so the view works only on the artists that the
            // context loaded.
            return new EntitySetCollectionView<Artist>(context.Artists);
        }
    }
}
