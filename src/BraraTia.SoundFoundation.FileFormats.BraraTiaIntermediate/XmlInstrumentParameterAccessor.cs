/*
 * Decides whether an instrument is enabled from its first parameter named "IsEnabled". A missing
 * parameter means enabled; otherwise that parameter's XmlValue decides through Convert.ToBoolean.
 */
using System;
using System.Linq;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// XmlInstrument のパラメータを読み出します。
    /// </summary>
    public static class XmlInstrumentParameterAccessor
    {
        /// <summary>
        /// インストルメントが有効かどうか (パラメータ "IsEnabled"、省略時は有効) を取得します。
        /// </summary>
        public static bool IsInstrumentEnabled(XmlInstrument instrument)
        {
            var parameter = instrument.Parameters.FirstOrDefault(item => item.Name == "IsEnabled");
            return parameter == null || Convert.ToBoolean(parameter.XmlValue);
        }
    }
}
