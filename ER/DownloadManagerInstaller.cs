using System;
using System.Globalization;
using System.IO;
using SSCM.Interface;

namespace ER.DownloadManagerApp
{
    /// <summary>
    /// Puts files on the download page of the Download Manager through its SSCM interface.
    /// </summary>
    public class DownloadManagerInstaller
    {
        // Null when no Download Manager is installed on this machine.
        private readonly ISSCM_1_0 _sscm = Factory.Retrieve10Interface("DownloadManagerApplication");

        public bool HasError { get; private set; }

        public string Msg { get; private set; }

        public DownloadManagerInstaller()
        {
        }

        /// <summary>
        /// Puts the file on the download page under the page, group, product and version; HasError and
        /// Msg tell how that went.
        /// </summary>
        public DownloadManagerInstaller(string page, string group, string product, string version, string file, bool overwrite, bool isMultipleItems)
        {
            // Multiple items share one group and version, so each is named after its file.
            string name = isMultipleItems ? Path.GetFileNameWithoutExtension(file) : product;
            ISSCMResult1_0 result = _sscm.StartAddElement(file, page, name, group, version, CultureInfo.CurrentCulture.Name, null, null, null, overwrite);
            if (!result.Success)
            {
                HasError = true;
                Msg = result.ErrorDescription;
                return;
            }

            try
            {
                Directory.CreateDirectory(result.Path);
                File.Copy(file, Path.Combine(result.Path, Path.GetFileName(file)), overwrite);
                _sscm.ActionDone(result.CommandId, "ok");
            }
            catch (Exception ex)
            {
                _sscm.ActionDone(result.CommandId, "failure");
                HasError = true;
                Msg = ex.Message;
            }
        }

        public bool CheckIsAvailable()
        {
            return _sscm != null;
        }

        public void OpenDownloadManager()
        {
            _sscm.ShowManager();
        }
    }
}
