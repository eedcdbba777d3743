// Stand-in for the Dynamics 365 platform's organization service: keeps the records in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace Aldevel.DynamicsPlugins.Host
{
    /// <summary>
    /// An in-memory organization. Every user gets this same organization.
    /// </summary>
    public class InMemoryOrganization : IOrganizationService, IOrganizationServiceFactory
    {
        private readonly Dictionary<Tuple<string, Guid>, Entity> m_Records = new Dictionary<Tuple<string, Guid>, Entity>();
        private long m_LastNumber;

        /// <summary>
        /// The user id is ignored and this same in-memory service is returned for every caller,
        /// unlike Dynamics 365, which gives a service that acts as the given user.
        /// </summary>
        public IOrganizationService CreateOrganizationService(Guid? p_UserId)
        {
            return this;
        }

        public Guid Create(Entity p_Entity)
        {
            // New ids are numbered 1, 2, 3... so that a session's ids are known before it runs.
            var id = p_Entity.Id == Guid.Empty ? new Guid(string.Format("00000000-0000-0000-0000-{0:D12}", ++m_LastNumber)) : p_Entity.Id;
            var key = Tuple.Create(p_Entity.LogicalName, id);
            if (m_Records.ContainsKey(key))
            {
                throw new InvalidOperationException(string.Format("A {0} record with id {1} already exists.", p_Entity.LogicalName, id));
            }

            m_Records[key] = Copy(p_Entity, id, p_Entity.Attributes.Keys);
            return id;
        }

        public Entity Retrieve(string p_EntityName, Guid p_Id, ColumnSet p_ColumnSet)
        {
            var record = Find(p_EntityName, p_Id);
            var columns = p_ColumnSet.AllColumns ? record.Attributes.Keys : p_ColumnSet.Columns.Where(record.Attributes.ContainsKey);
            return Copy(record, p_Id, columns);
        }

        public void Update(Entity p_Entity)
        {
            var record = Find(p_Entity.LogicalName, p_Entity.Id);
            foreach (var attribute in p_Entity.Attributes)
            {
                record[attribute.Key] = attribute.Value;
            }
        }

        /// <summary>
        /// Delete, Execute, Associate, Disassociate and RetrieveMultiple only throw
        /// NotSupportedException in this stub, unlike the Dynamics 365 service, which carries them
        /// out.
        /// </summary>
        public void Delete(string p_EntityName, Guid p_Id)
        {
            throw new NotSupportedException();
        }

        public OrganizationResponse Execute(OrganizationRequest p_Request)
        {
            throw new NotSupportedException();
        }

        public void Associate(string p_EntityName, Guid p_EntityId, Relationship p_Relationship, EntityReferenceCollection p_RelatedEntities)
        {
            throw new NotSupportedException();
        }

        public void Disassociate(string p_EntityName, Guid p_EntityId, Relationship p_Relationship, EntityReferenceCollection p_RelatedEntities)
        {
            throw new NotSupportedException();
        }

        public EntityCollection RetrieveMultiple(QueryBase p_Query)
        {
            throw new NotSupportedException();
        }

        private Entity Find(string p_EntityName, Guid p_Id)
        {
            Entity record;
            if (!m_Records.TryGetValue(Tuple.Create(p_EntityName, p_Id), out record))
            {
                throw new InvalidOperationException(string.Format("The {0} record with id {1} does not exist.", p_EntityName, p_Id));
            }

            return record;
        }

        private static Entity Copy(Entity p_Entity, Guid p_Id, IEnumerable<string> p_Columns)
        {
            var copy = new Entity(p_Entity.LogicalName) { Id = p_Id };
            foreach (var column in p_Columns)
            {
                copy[column] = p_Entity[column];
            }

            return copy;
        }
    }
}
