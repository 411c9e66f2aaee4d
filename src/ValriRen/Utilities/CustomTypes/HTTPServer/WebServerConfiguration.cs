using System;
using System.Collections.Generic;

namespace ValriRen.Utilities.CustomTypes.HTTPServer
{
    [Serializable]
    public class WebServerConfiguration
    {
        private List<VirtualFolderParameters> _FolderParameters;

        private int _Port;
        private int _ConnectionTimeout;

        /// <summary>
        /// Folder names are lowercased before comparison with this value, so it must stay lowercase
        /// to match.
        /// </summary>
        public string ROOT_FOLDER_NAME = "root";

        public List<VirtualFolderParameters> FolderParameters
        {
            get { return (_FolderParameters); }
            set { _FolderParameters = value; }
        }
        /// <summary>
        /// Http port to listen to on startup  (defaults to 80)
        /// </summary>
        public int Port
        {
            get { return (_Port); }
            set { _Port = value; }
        }
        /// <summary>
        /// Maximum time connection should be active before shutting down
        /// </summary>
        public int ConnectionTimeout
        {
            get { return (_ConnectionTimeout); }
            set { _ConnectionTimeout = value; }
        }
        /// <summary>
        /// Root folder of web site
        /// </summary>
        public string RootFolder
        {
            // A read can change state: without a root entry, it adds a default one to
            // FolderParameters.
            get 
            {
                string func_status = string.Empty;

                if(Contains(ROOT_FOLDER_NAME))
                {
                    for (int i = 0; i < FolderParameters.Count; i++)
                    {
                        // No break, so if several entries match, the last one's path wins.
                        if (FolderParameters[i] != null && FolderParameters[i].Name.ToLower() == ROOT_FOLDER_NAME)
                        {
                            func_status = FolderParameters[i].Path;
                        }
                    }
                }
                else
                {
                    // virtual folder not found, make a default entry
                    VirtualFolderParameters vfp = 
                        new VirtualFolderParameters();
                    vfp.AccessControl = true;
                    vfp.DirectoryBrowsing = false;
                    vfp.Name = ROOT_FOLDER_NAME;
                    vfp.Path = @"c:\wwww";
                    // FolderParameters being set to null makes this throw, as Contains would
                    // first.
                    FolderParameters.Add(vfp);

                    func_status = vfp.Path;
                }

                return (func_status); 
            }
        }

        public WebServerConfiguration()
        {
            FolderParameters = new List<VirtualFolderParameters>();
            Port = 80;
            // Unit is not set here; whatever reads ConnectionTimeout decides it.
            ConnectionTimeout = 150;
        }
        /// <summary>
        /// Determines if the collection has a specific Virtual folder name
        /// </summary>
        /// <param name="virtual_name">Folder name included in url request</param>
        /// <returns></returns>
        public bool Contains(string virtual_name)
        {
            bool func_status = false;
            for (int i = 0; i < FolderParameters.Count; i++)
            {
                if (FolderParameters[i] != null)
                {
                    // Only the stored name is lowercased, so virtual_name must already be
                    // lowercase; a null Name throws here.
                    if (FolderParameters[i].Name.ToLower() == virtual_name)
                    {
                        func_status = true;
                        break;
                    }
                }
            }
            return (func_status);
        }
        /// <summary>
        /// Returns the index of a System.Collections.Generic class entry
        /// having a specific virtual folder name.
        /// </summary>
        /// <param name="virtual_name"></param>
        /// <returns>Index > -1 or -1 if entry not found</returns>
        public int GetIndex(string virtual_name)
        {
            int func_status = -1;
            for (int i = 0; i < FolderParameters.Count; i++)
            {
                if (FolderParameters[i] != null)
                {
                    // Same matching rule as Contains, so both agree on which entry is found first.
                    if (FolderParameters[i].Name.ToLower() == virtual_name)
                    {
                        func_status = i;
                        break;
                    }
                }
            }

            return (func_status);
        }
    }
}
