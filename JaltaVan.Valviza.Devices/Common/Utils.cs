/*
 * Provides two best-effort file-system helpers. One adds an allow rule for the world (Everyone)
 * SID to an existing path's access control list. The other creates a folder only when it is
 * absent. Both swallow every exception, so callers get no signal when a call fails.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace JaltaVan.Valviza.Devices.Common
{
    public static class Utils
    {
        public static void GrantAccess(string file)
        {
            try
            {
                if (!File.Exists(file))
                {
                    return;
                }

                DirectoryInfo dInfo = new DirectoryInfo(file);
                DirectorySecurity dSecurity = dInfo.GetAccessControl();

                // The rule grants FullControl and is inherited by child objects and child
                // containers; NoPropagateInherit limits that inheritance to immediate children.
                // The change takes effect only when SetAccessControl writes the modified security
                // object back.
                dSecurity.AddAccessRule(new FileSystemAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                    PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                dInfo.SetAccessControl(dSecurity);
            }
            catch (Exception)
            {
            }
        }

        public static void CreateFolder(string baseFolder)
        {
            try
            {
                if (!Directory.Exists(baseFolder))
                {
                    Directory.CreateDirectory(baseFolder);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
