/*
 * Export bundle pairing one config of type T with per-device configs of type K, optional macros
 * and untyped extras.
 */
using Alnoto.Shared.Models.Macros;

namespace Alnoto.Shared.Models.Configs;

public class ConfigExportModel<T,K>
{
    public int DeviceType { get; set; }
    public T Config { get; set; }
    public List<K> DeviceConfigs { get; set; }=new List<K>();
    public List<MacroModel>? MacroList { get; set; }
    public object? Others { get; set; }
}
