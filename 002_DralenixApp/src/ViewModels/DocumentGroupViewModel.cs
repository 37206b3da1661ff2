/*
 * Copies a DocumentGroupItem's text fields and document list into a view model. Documents shares
 * the group's list instead of copying it.
 */
using System.Collections.Generic;
using Dralenix.App.Services.Models.ApiV2.Response;

namespace Dralenix.App.ViewModels
{
    public class DocumentGroupViewModel : BaseViewModelExtendable
    {
        public DocumentGroupViewModel(DocumentGroupItem group)
        {
            Title = group.Title;
            SubTitle = group.SubTitle;
            Description = group.Description;
            Documents = group.Documents;
        }

        /// <summary>
        /// This is a Title of its own that hides the base class's notifying Title, so setting it
        /// raises no change.
        /// </summary>
        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Description { get; set; }

        public List<DocumentItem> Documents { get; set; }
    }
}
