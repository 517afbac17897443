/*
 * Integer drive categories that lack the data-contract attributes the other Wave.Eras enums carry;
 * LinkedDrive is the only negative value.
 */
namespace Wave.Eras
{
    public enum DriveType : int {
        
        LinkedDrive = -1,
        
        NonFdeDrive = 0,
        
        FdeDrive = 1,
        
        ProtectDriveOld = 2,
        
        ProtectDrive = 4,
    }
}
