/*
 * Builds the two row templates the career-profile page uses to list education and work history
 * entries. Each template's factory creates a ViewCell holding a vertical stack of three labels
 * (title, subtitle and description), each bound by property name to the row's view model. The
 * first two labels take explicit styles from GetStaticResource, while the third uses a style class
 * instead. Both properties are expression-bodied, so each read returns a new DataTemplate.
 */
using System;
using System.Collections.Generic;

using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    public partial class Page : Employment.Mobile.MIVELIA.XForms.Views.Common.BaseContentPage

    {
        /// <summary>
        /// The factory lambda runs for each cell the list creates, so every row gets its own
        /// labels; the bindings resolve against that cell's BindingContext, which should be an
        /// EducationHistoryVM.
        /// </summary>
        DataTemplate EducationTemplate => new DataTemplate(() =>
        {
            // The paths are written with nameof, so renaming a view model property fails the build
            // instead of leaving an empty label.
            var viewCell = new ViewCell
            {
                View =
                new StackLayout
                {

                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                                new Label
                                {

                                      // Looked up as the other rows' styles are (the page's
                                      // dictionaries, then the application's), since the indexer
                                      // does not search the loaded dictionaries; the "as Style"
                                      // cast yields null for a non-Style entry.
                                      Style = GetStaticResource("listViewCellTitle") as Style
                                }.Bind(Label.TextProperty, nameof(EducationHistoryVM.Type)),
                                new Label
                                {

                                    Style = GetStaticResource("listViewCellSubTitle") as Style
                                }.Bind(Label.TextProperty, nameof(EducationHistoryVM.Title)),

                                new Label
                                {

                                      StyleClass = new List<string> { "listViewCellDescription" }
                                }.Bind(Label.TextProperty, nameof(EducationHistoryVM.Year))
                    }
                }
            };

            return viewCell;
        });


        /// <summary>
        /// Same layout as EducationTemplate, with WorkHistoryVM paths: Title on top, EmployerName
        /// below and Period as the description line.
        /// </summary>
        DataTemplate ExperienceTemplate => new DataTemplate(() =>
        {

            var viewCell = new ViewCell
            {
                View =
                new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new Label
                        {

                                      // Reuses the title and subtitle style keys so both lists
                                      // share one look.
                                      Style = GetStaticResource("listViewCellTitle") as Style
                        }.Bind(Label.TextProperty, nameof(WorkHistoryVM.Title)),
                        new Label
                        {

                                    Style = GetStaticResource("listViewCellSubTitle") as Style
                        }.Bind(Label.TextProperty, nameof(WorkHistoryVM.EmployerName)),
                        new Label
                        {

                                      StyleClass = new List<string> { "listViewCellDescription" }
                        }.Bind(Label.TextProperty, nameof(WorkHistoryVM.Period))
                    }
                }
            };

            return viewCell;
        });
    }
}
