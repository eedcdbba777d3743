using Microsoft.Xrm.Sdk;

namespace Aldevel.DynamicsPlugins.Configuration
{
    /// <summary>
    /// Interface to handle to the configuration in Dynamic
    /// </summary>
    public interface IEntityConfigurationHandler
    {
        /// <summary>
        /// Create the configuration entity.
        /// 
        /// This function is committed synchronously, as it is expected to be called once.
        /// </summary>
        /// <param name="p_Service">A valid <see cref="IOrganizationService"/></param>
        void CreateConfiguration(IOrganizationService p_Service);

        /// <summary>
        /// Update the configuration entity.
        /// 
        /// This function is committed synchronously, the task need to be complete before
        /// starting content synchronisation.
        /// </summary>
        /// <param name="p_Service">A valid <see cref="IOrganizationService"/></param>
        /// <param name="p_TracingService">A valid <see cref="ITracingService"/></param>
        /// <param name="p_Configuration">A valid <see cref="IEntityConfiguration"/></param>
        /// 
        void UpdateConfiguration(IOrganizationService p_Service, ITracingService p_TracingService,
            IEntityConfiguration p_Configuration);

        /// <summary>
        /// Retrieve the configuration object.
        /// </summary>
        /// <param name="p_Service">A valid <see cref="IOrganizationService"/></param>
        /// <param name="p_TracingService">A valid <see cref="ITracingService"/></param>
        ///
        /// <returns>
        /// The configuration object.
        /// </returns>
        ///
        IEntityConfiguration RetrieveConfiguration(IOrganizationService p_Service, ITracingService p_TracingService);

        /// <summary>
        /// Return true if the metadata object was retrieve, otherwise false
        /// </summary>
        /// <param name="p_Service">A valid <see cref="IOrganizationService"/></param>
        /// <param name="p_TracingService">A valid <see cref="ITracingService"/></param>
        /// <returns>
        /// Return true if the metadata object was retrieve, otherwise false
        /// </returns>
        /// 
        bool TryRetrieveConfiguration(IOrganizationService p_Service, ITracingService p_TracingService);
    }
}
