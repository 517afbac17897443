/*
 * Turns a policy, a user name or a computer name into its associations. For a policy, it reads
 * entity descriptors from the data source and has the domain resolver build DirectoryObjects from
 * them. For a user or computer, it first asks the resolver for the entity's ID, path IDs, path
 * types and group IDs. It then queries the data source with those values and the matching object
 * type. A resolver failure is traced and thrown as SOperationAbortedException, so a failed lookup
 * never reaches the data source.
 */
using System;
using System.Collections;
using System.Reflection;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Convert=System.Convert;

namespace Caltavex.Backend.Console.Policy {
  /// <summary>
  /// Used to retrieve entities (devices, machines, users, etc) associations
  /// </summary>
  public class AssociationsProvider {

    private Tracer _tracer;
    private IDomainObjectResolver _domainObjResolver;
    private IAssociationsDataSource _assocDataSource;
    
    
    public AssociationsProvider(Tracer tracer,
                                IDomainObjectResolver domainObjResolver,
                                IAssociationsDataSource assocDataSource) {
      _tracer = tracer;
      _domainObjResolver = domainObjResolver;
      _assocDataSource = assocDataSource;
    }

    #region Public Methods

    public DirectoryObject[] ProvidePolicyAssociations(DlpPolicy policy) {
      int i = 0;

      // A policy with no Id returns an empty array without calling the data source or the
      // resolver.
      if (policy.Id == null) {
        return new DirectoryObject[0];
      }
      
      // Id is held as an object, so it is converted through its string form. For example, Id 42 or
      // "42" both give 42u, while a non-numeric or negative value makes Convert throw.
      uint policyId = Convert.ToUInt32(policy.Id.ToString());
      
      IList list = _assocDataSource.GetAssociationsOfPolicy(policyId);
      
      // The three arrays are parallel: index i of types, ids and names describes the same
      // descriptor, in list order.
      uint[] ids = new uint[list.Count];
      string[] names =  new string[list.Count];
      DirectoryObject.ObjectType[] types = new DirectoryObject.ObjectType[list.Count];

      // Each element is cast to EntityDescriptor, so a list holding any other type throws
      // InvalidCastException.
      foreach (EntityDescriptor entity in list) {
        types[i] = (DirectoryObject.ObjectType) entity.EntityType;
        ids[i] = entity.EntityId;
        names[i] = entity.EntityName;
        i++;
      }         
      
      return _domainObjResolver.GetDirectoryObjects(types, ids, names);
    }

    public IDictionary ProvideUserAssociations(string userName, string feature) {
      uint userID = 0;
      uint[] groupIDs=null;
      uint[] pathIDs = null;
      uint[] pathTypes=null;


      try {
        userID = _domainObjResolver.GetDomainInfoForUser(userName, out pathIDs, out pathTypes, out groupIDs);
      } catch (SOperationAbortedException oae) {
        // Both handlers always throw. The return below therefore runs only after a successful
        // lookup, and the zero and null defaults never reach the data source.
        _HandleSOperationAbortedException(oae);
      } catch (Exception e) {
        _HandleGenericException(e);
      }


      return _assocDataSource.FindEntityAssociations(userID, (uint) DirectoryObject.ObjectType.User,
                                                        groupIDs, pathIDs, pathTypes, feature);
    }

    public IDictionary ProvideComputerAssociations(string computerName, string feature) {
      uint computerID=0;
      uint[] groupIDs=null;
      uint[] pathIDs=null;
      uint[] pathTypes=null;


      try {
        computerID = _domainObjResolver.GetDomainInfoForComputer(computerName, out pathIDs, out pathTypes, out groupIDs);
      } catch (SOperationAbortedException oae) {
        _HandleSOperationAbortedException(oae);
      } catch (Exception e) {
        _HandleGenericException(e);
      }

      return _assocDataSource.FindEntityAssociations(computerID, (uint) DirectoryObject.ObjectType.Computer,
                                                        groupIDs, pathIDs, pathTypes, feature);
    }
    
    
    #endregion
    
    /// <summary>
    /// LDAP_FAILURE is traced as a directory connection error and any other code is traced by name.
    /// In both cases the same exception is thrown again.
    /// </summary>
    private void _HandleSOperationAbortedException(SOperationAbortedException oae) {
      if (oae.Error == Errors.LDAP_FAILURE) {
        _tracer.Error(oae, "Error while trying to connect with Directory Service");
      }
      else {
        _tracer.Error(oae, "Unknown error code: {0} has been given.", oae.Error.ToString());
      }

      throw oae;
    }

    /// <summary>
    /// Wraps any other exception with code ERROR. GetCurrentMethod here yields the name of this
    /// handler, not of the public caller.
    /// </summary>
    private void _HandleGenericException(Exception e) {
      SOperationAbortedException sOperationAbortedException =
        SOperationAbortedException.FromException(e,
                                                 Errors.ERROR,
                                                 MethodBase.GetCurrentMethod().Name);
      _tracer.Error(sOperationAbortedException, "Internal error happend.");
      throw sOperationAbortedException;
    }
  }
}
