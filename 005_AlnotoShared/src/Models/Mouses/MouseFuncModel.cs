/*
 * Empty observable entity model for mouse function settings.
 */
using Alnoto.Shared.Models.Core;

namespace Alnoto.Shared.Models.Mouses
{
    public class MouseFuncModel : ObservableEntity
    {
    }
}
