/*
 * Declares job file event types. Open and save events pass the JobFile itself, name changes pass
 * the new name string, and loading start and finish pass a bool. A link source change passes the
 * DymoOleDataSource, and favorite marking passes one Uri or, for the plural event, a sequence of
 * Uris.
 */
using System;
using System.Collections.Generic;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.Rhino.Common.JobFile;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.Rhino.Common.Events
{
    /// <summary>
    /// Inside DYMO.Rhino.Common.Events the bare name JobFile resolves to the sibling namespace, so
    /// the class is written as JobFile.JobFile.
    /// </summary>
    public class OpenedJobFileEvent : DYMOEvent<JobFile.JobFile>
    {
    }

    public class DirtyFlagChangedEvent : DYMOEvent<bool>
    {
    }

    public class JobFileSavedEvent : DYMOEvent<JobFile.JobFile>
    {
    }

    public class JobFileNameChangedEvent : DYMOEvent<string>
    {
    }

    public class DataFileNameChangedEvent : DYMOEvent<string>
    {
    }

    public class JobFileLoadingEvent : DYMOEvent<bool>
    {
    }

    public class JobFileLoadedEvent : DYMOEvent<bool>
    {
    }

    public class LinkSourceFileChangedEvent : DYMOEvent<DymoOleDataSource>
    {
    }

    public class SetFavoriteFileEvent : DYMOEvent<Uri>
    {
    }

    public class SetUnFavoriteFileEvent : DYMOEvent<Uri>
    {
    }

    public class SetUnFavoriteFilesEvent : DYMOEvent<IEnumerable<Uri>>
    {
    }
}
