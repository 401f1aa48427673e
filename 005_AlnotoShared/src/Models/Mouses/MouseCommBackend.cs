/*
 * How the program talks to a mouse model: the Iton DLL, the XVI vendor library, or HID reports
 * sent directly.
 */
namespace Alnoto.Core;

public enum MouseCommBackend
{
    ItonDll,
    XviDll,
    DirectHid
}
