using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Library.FileHelpers
{
    /// <summary>
    /// Grants rights on a folder through its access control list (Windows only; elsewhere the
    /// calls throw). The rule is inherited by the folder's subfolders and files.
    /// </summary>
    public static class IOStream
    {
        /// <summary>
        /// Gives full control to the named account, or to the current user when the name is empty.
        /// </summary>
        public static void SetFullControlForFolder(string path, string userName)
        {
            IdentityReference identity = string.IsNullOrEmpty(userName)
                ? (IdentityReference)WindowsIdentity.GetCurrent().User
                : new NTAccount(userName);
            AddFullControl(path, identity);
        }

        /// <summary>
        /// Gives full control to everyone (the well-known World account, whatever its local name).
        /// </summary>
        public static void AddUserEveryOneForFolder(string path)
        {
            AddFullControl(path, new SecurityIdentifier(WellKnownSidType.WorldSid, null));
        }

        private static void AddFullControl(string path, IdentityReference identity)
        {
            DirectoryInfo folder = new DirectoryInfo(path);
            DirectorySecurity security = folder.GetAccessControl();
            security.AddAccessRule(new FileSystemAccessRule(identity, FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None, AccessControlType.Allow));
            folder.SetAccessControl(security);
        }
    }
}
