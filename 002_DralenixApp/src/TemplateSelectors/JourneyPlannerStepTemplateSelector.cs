/*
 * Chooses the row template for a journey step from its travel_mode: exact matches on "TRANSIT" or
 * "WALKING" pick those templates, and anything else gets UnknownTemplate.
 */
using RiseToolkit.GoogleServices.Entities;
using Xamarin.Forms;

namespace Dralenix.App.TemplateSelectors
{
	public class JourneyPlannerStepTemplateSelector : DataTemplateSelector
	{
		public DataTemplate TransitTemplate { get; set; }

		public DataTemplate WalkingTemplate { get; set; }

		public DataTemplate UnknownTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			// The item must be a non-null Step, or the cast throws.
			if (((Step)item).travel_mode == "TRANSIT")
			{
				return TransitTemplate;
			}
			else if (((Step)item).travel_mode == "WALKING")
			{
				return WalkingTemplate;
			}
			else
			{
				return UnknownTemplate;
			}
		}
	}
}
