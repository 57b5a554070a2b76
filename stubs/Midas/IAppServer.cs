// Stand-in for the IAppServer interface of the MIDAS type library's COM interop assembly, which
// can't be had here. It holds only the AS_ members that KEd3liccBD.KEd3licc implements.
using System;

namespace Midas
{
    public interface IAppServer
    {
        object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData);

        object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object Params, ref Object OwnerData);

        object AS_DataRequest(String ProviderName, Object Data);

        object AS_GetProviderNames();

        object AS_GetParams(string ProviderName, ref Object OwnerData);

        object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData);

        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
    }
}
