/*
 * Wraps a Fluke project for display, passing through its id, name and timestamps. It loads the
 * project's sub-projects on demand through the import model it was given. SubProjects is empty
 * until LoadSubProjects completes, and each load replaces the list rather than adding to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DYMO.Fluke;

namespace DYMO.Rhino.Main.Models
{
    public class FlukeProject
    {
        private readonly ImportDataFromFlukeModel _model;

        internal FlukeProject(ImportDataFromFlukeModel model, Project project)
        {
            _model = model;
            BaseProject = project;
        }

        internal Project BaseProject { get; }

        public string ID => BaseProject.ID;

        public string Name => BaseProject.Name;

        public DateTime? CreatedAt => BaseProject.CreatedAt;

        public DateTime? UpdatedAt => BaseProject.UpdatedAt;

        public IEnumerable<FlukeProject> SubProjects { get; private set; } = Enumerable.Empty<FlukeProject>();

        public async Task LoadSubProjects(CancellationToken cancellationToken)
        {
            // If the load throws, the assignment is skipped and the previous list stays.
            SubProjects = await _model.LoadProjects(this, cancellationToken);
        }
    }
}
