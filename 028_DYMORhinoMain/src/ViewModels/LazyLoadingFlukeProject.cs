/*
 * Wraps a FlukeProject as a tree node whose children start as one shared placeholder node and are
 * replaced by real nodes on first expansion. Expand marks the node open and calls LoadSubProjects,
 * which fetches from the project only while the placeholder is still in place. ReloadSubProjects
 * always refetches, wraps each child with the same view model, then sorts them through that view
 * model. Nodes built with a null project, such as the placeholder itself, ignore expand, collapse,
 * load and sort calls.
 */
using DYMO.Rhino.Main.Models;
using DYMO.WPFCommon.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DYMO.Rhino.Main.ViewModels
{
    // This class is used to lazy load subprojects in the project selection dialog.
    // It acts as the item source for the TreeView.
    public class LazyLoadingFlukeProject : BasePropertyNotify
    {
        /// <summary>
        /// Shared placeholder with no view model and no project; it is the only child shown until
        /// real subprojects arrive.
        /// </summary>
        private static readonly LazyLoadingFlukeProject LoadingProject = new LazyLoadingFlukeProject(null, null);
        private static readonly IEnumerable<LazyLoadingFlukeProject> LoadingSubProjects = new List<LazyLoadingFlukeProject> { LoadingProject };
        private readonly ImportDataFromFlukeViewModel _vm;

        private bool _isExpanded;
        /// <summary>
        /// Starts as the shared placeholder list. HasLoadingSubProjects compares by reference, so
        /// only this exact instance counts as not yet loaded, while a loaded but empty list does
        /// not.
        /// </summary>
        private IEnumerable<LazyLoadingFlukeProject> _subProjects = LoadingSubProjects;

        public LazyLoadingFlukeProject(ImportDataFromFlukeViewModel vm, FlukeProject project)
        {
            this._vm = vm;
            Project = project;
        }

        public string ID => Project?.ID;

        public string Name => Project?.Name;

        public DateTime? UpdatedAt => Project?.UpdatedAt;

        public DateTime? CreatedAt => Project?.CreatedAt;

        internal FlukeProject Project { get; private set; }

        public async Task ReloadSubProjects()
        {
            if (Project == null)
            {
                return;
            }

            await Project.LoadSubProjects(CancellationToken.None);
            // The Select result is deferred, so the wrapper nodes are built when the sequence is
            // enumerated.
            SubProjects = Project.SubProjects.Select(p => new LazyLoadingFlukeProject(_vm, p));
            SortSubProjects();
        }

        public async Task LoadSubProjects()
        {
            if (Project == null)
            {
                return;
            }

            if (HasLoadingSubProjects)
            {
                await ReloadSubProjects();
            }
        }

        public void SortSubProjects()
        {
            if (Project == null)
            {
                return;
            }

            // Skips sorting while only the placeholder is present, since there are no real
            // children to order.
            if (HasLoadingSubProjects)
            {
                return;
            }

            SubProjects = _vm.SortProjects(SubProjects);
        }

        public bool IsExpanded
        {
            get => _isExpanded;

            private set
            {
                _isExpanded = value;
                OnPropertyChanged();
            }
        }

        public async Task Expand()
        {
            if (Project == null)
            {
                return;
            }

            IsExpanded = true;
            await this.LoadSubProjects();
        }

        public void Collapse()
        {
            if (Project == null)
            {
                return;
            }

            IsExpanded = false;
        }

        private bool HasLoadingSubProjects => SubProjects == LoadingSubProjects;

        public IEnumerable<LazyLoadingFlukeProject> SubProjects
        {
            get => _subProjects;

            private set
            {
                _subProjects = value;
                OnPropertyChanged();
            }
        }
    }
}
