// Stand-in for the Fluke cloud sign-in service (LinkWare Live): the service cannot be reached from
// here, so every sign-in is refused and the client stays signed out; nothing is read from it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace DYMO.Fluke
{
    /// <summary>An organization a signed-in user works for.</summary>
    public class Organization
    {
        public Organization(string id, string name)
        {
            ID = id;
            Name = name;
        }

        public string ID { get; }

        public string Name { get; }
    }

    /// <summary>The user as a member of one organization.</summary>
    public class Persona
    {
        public Persona(Organization organization)
        {
            Organization = organization;
        }

        public Organization Organization { get; }
    }

    /// <summary>A project of an organization; projects hold sub-projects and cable sets.</summary>
    public class Project
    {
        public Project(string id, string name, DateTime? createdAt, DateTime? updatedAt)
        {
            ID = id;
            Name = name;
            CreatedAt = createdAt;
            UpdatedAt = updatedAt;
        }

        public string ID { get; }

        public string Name { get; }

        public DateTime? CreatedAt { get; }

        public DateTime? UpdatedAt { get; }
    }

    /// <summary>Thrown when the service refuses a sign-in or a call needs one.</summary>
    public class FlukeAuthenticationException : Exception
    {
        public FlukeAuthenticationException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The client of the cloud service. In this stand-in no sign-in succeeds, so the client is
    /// always signed out and every call that needs a session throws FlukeAuthenticationException.
    /// </summary>
    public class FlukeClient
    {
        public bool IsSignedIn => false;

        public Task<IReadOnlyList<Persona>> SignInAsync(string username, string password, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return Task.FromException<IReadOnlyList<Persona>>(new FlukeAuthenticationException("The Fluke cloud service is not available; not signed in."));
        }

        public void SignOut()
        {
        }

        public Task<IReadOnlyList<Project>> GetProjectsAsync(Persona persona, Project parent, CancellationToken cancellationToken)
        {
            return Task.FromException<IReadOnlyList<Project>>(new FlukeAuthenticationException("Not signed in."));
        }

        public Task<DataTable> GetCableIdsAsync(Project project, CancellationToken cancellationToken)
        {
            return Task.FromException<DataTable>(new FlukeAuthenticationException("Not signed in."));
        }
    }
}
