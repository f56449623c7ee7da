/*
 * Code-behind for template management. It forwards Loaded, Unloaded and the back button to the
 * view model, and mirrors the printer template list's multi-selection into the view model's
 * filtered list. Selected items are split into an ITemplate collection and a LabelTemplate
 * collection. Drop handling on that list is bound in code to the same PRFilteredTemplates object
 * through an attached property.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.Main.ViewModels.HomePage;
using DYMO.WPFCommon.AttachedProperties;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Main.Views
{
    public partial class ManageTemplateFilesView : UserControl
    {
        public ManageTemplateFilesView()
        {
            InitializeComponent();
            // The binding resolves against DataContext, so it follows the view model whenever one
            // is set.
            printerTemplates.SetBinding(DragDropDataProperties<List<LabelTemplate>>.DropHandlerProperty, new Binding("PRFilteredTemplates"));
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Null when DataContext is not this view model type, which makes every handler below do
        /// nothing.
        /// </summary>
        private ManageTemplateFilesViewModel ViewModel => DataContext as ManageTemplateFilesViewModel;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel?.LoadedCommand.Execute(null);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ViewModel?.UnLoadedCommand.Execute(null);
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            ViewModel?.ChangeVisibility();
        }

        private void PrinterTemplates_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = ViewModel?.PRFilteredTemplates;
            if (list == null)
            {
                return;
            }

            // Both collections are cleared and refilled from all of SelectedItems, not from the
            // event's added and removed items, so they always equal the current selection.
            list.SelectedTemplates?.Clear();
            list.SelectedPPTemplates?.Clear();
            foreach (var item in printerTemplates.SelectedItems)
            {
                // An item that is an ITemplate goes only to SelectedTemplates, even if it is also
                // a LabelTemplate. Items of neither type are left out.
                if (item is ITemplate template)
                {
                    list.SelectedTemplates?.Add(template);
                }
                else if (item is LabelTemplate labelTemplate)
                {
                    list.SelectedPPTemplates?.Add(labelTemplate);
                }
            }

            // Commands whose CanExecute reads the selection are re-evaluated now, without waiting
            // for the next input.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
