namespace Caltavex.Common.Domain
{
    /// <summary>The level of a container in the directory tree.</summary>
    public enum LevelType
    {
        Container = 0,
        Domain = 1,
        OrganizationUnit = 2,
        VirtualOUs = 3,
        DomainVirtualOUs = 4,
        Mobile = 5,
        Sites = 6,
        CONTAINER = Container,
        DOMAIN = Domain,
        Ou = OrganizationUnit
    }
}
