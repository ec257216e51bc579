/*
 * Info sections, each with a LocalizedString label; the enum lies in the global namespace, and
 * member Imai uses the IMEI label key.
 */
using Reactor.Common.Infrastructure.Attributes;

public enum InfoSectionType
{
    [LocalizedString("Name", true)]
    Name,
    [LocalizedString("Model", true)]
    Model,
    [LocalizedString("SerialNumber", true)]
    SerialNumber,
    [LocalizedString("IMEI", true)]
    Imai,
    [LocalizedString("Units", true)]
    Units,
}
