/*
 * Holds one recorded macro step as bindable state: its key code, action type and kind, payload
 * text and several timing values. Each field becomes a generated public property that raises
 * change notifications, which is why the class is partial.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Alnoto.Shared.Models.Core;
using Alnoto.Storage.Contracts.Macros;
using Alnoto.Storage.Contracts.Mouses;

namespace Alnoto.Shared.Models.Macros
{
    public partial class MacroActionModel : ObservableEntity
    {
        /// <summary>
        /// MacroId ties this step to a macro only by Guid, and nothing here checks that such a
        /// macro exists.
        /// </summary>
        [ObservableProperty]
        private Guid _macroId;

        [ObservableProperty]
        private string _macroActionName;

        [ObservableProperty]
        private MacroActionType _macroActionType;

        [ObservableProperty]
        private MacroActionKind _macroActionKind;

        [ObservableProperty]
        private int _keyCode;

        [ObservableProperty]
        private int _elapsedTime;

        [ObservableProperty]
        private DateTime _creationTime;

        [ObservableProperty]
        private string _data;

        [ObservableProperty]
        private long _timestamp;

        [ObservableProperty]
        private int _triggerTime;
    }
}
