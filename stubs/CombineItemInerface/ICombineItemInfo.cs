// Stand-in for the maker's CombineItemInerface assembly: the contract that a downloaded combined
// driver/firmware package (combine.dll, class combine.Function) implements. Assist Central loads
// the package and drives its install through this interface.
using System.Collections.Generic;

namespace CombineItemInerface
{
    public interface ICombineItemInfo
    {
        void Init();
        string GetPackageVersion();
        int GetPackageType();
        List<string> GetSupportDevice();
        void SetDisplayName(string strDisplayName);
        /// <summary>1 when the named device is ready for this package to be installed.</summary>
        int GetState();
        void StartInstall();
    }
}
