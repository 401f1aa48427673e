/*
 * Groups a macro's name and its ordered steps under a configuration Guid, each exposed as a
 * notifying property.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Alnoto.Shared.Models.Core;
using System;
using System.Collections.ObjectModel;

namespace Alnoto.Shared.Models.Macros
{
    public partial class MacroModel : ObservableEntity
    {
        [ObservableProperty]
        private Guid _configId;

        /// <summary>
        /// Starts empty rather than null, so a new macro binds as blank text.
        /// </summary>
        [ObservableProperty]
        private string _macroName = string.Empty;

        /// <summary>
        /// Created up front so steps can be added at once.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<MacroActionModel> _macroActionCollection = new ObservableCollection<MacroActionModel>();
    }
}
