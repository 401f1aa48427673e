/*
 * Backs a mouse settings page and tracks unsaved changes to its performance settings.
 * SnapshotPerformanceState records the current values as a baseline. CheckPerformanceDirty
 * compares the live values against that baseline and sets IsPerformanceDirty. Edits to individual
 * DPI stages reach that check through property-change handlers attached to every item in
 * MouseDpiCollection. Boolean wrapper properties translate checkbox states into the integer codes
 * the settings use. The polling-rate helpers first build a per-entry enabled mask, then move the
 * selection onto an allowed entry.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.ObjectModel;
using Alnoto.Core;
using Alnoto.Infrastructure.Manager;
using Alnoto.Messages;
using Alnoto.Shared.Models;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Macros;
using Alnoto.Shared.Models.Mouses;
using Alnoto.Shared.Services;
using Alnoto.Storage.Contracts;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Contracts.Macros;
using Alnoto.Storage.Contracts.Mouses;
using Prism.Dialogs;
using Prism.Navigation.Regions;
using System;
using System.Linq;
using System.Media;
using System.Timers;
using System.Windows.Input;

namespace Alnoto.ViewModels.Mouses
{
    public partial class MouseSettingViewModel(
            IRegionManager regionManager,
            IDialogService dialogService,
            IMapper mapper,
            IModalService modalService,
            IMouseFuncStorageService mouseFuncStorageService,
            IMouseTextStorageService mouseTextStorageService,
            IConfigStorageService configStorageService,
            MouseDeviceManager mouseDeviceManager,
            IMacroStorageService macroStorageService,
            IMacroActionStorageService macroActionStorageService,
            IMouseConfigStorageService mouseConfigStorageService,
            ILanguageService languageService
            ) : ObservableRecipient, INavigationAware, IRegionAware, IRecipient<MouseKeyMessage>, IRecipient<DeviceDisconnectMessage>, IRecipient<GotoHomeMessage>
    {
        /// <summary>
        /// Copies the primary constructor parameters into readonly fields. Being private protected,
        /// they can be reached only from this class and from subclasses in the same assembly.
        /// </summary>
        private protected readonly IRegionManager RegionManager = regionManager;
        private protected readonly IDialogService DialogService = dialogService;
        private protected readonly IMapper Mapper = mapper;
        private protected readonly IModalService ModalService = modalService;

        private protected readonly IMouseFuncStorageService MouseFuncStorageService = mouseFuncStorageService;
        private protected readonly IMouseTextStorageService MouseTextStorageService = mouseTextStorageService;
        private protected readonly IConfigStorageService ConfigStorageService = configStorageService;
        private protected readonly MouseDeviceManager MouseDeviceManager = mouseDeviceManager;
        private protected readonly IMacroStorageService MacroStorageService = macroStorageService;
        private protected readonly IMacroActionStorageService MacroActionStorageService = macroActionStorageService;
        private protected readonly IMouseConfigStorageService MouseConfigStorageService = mouseConfigStorageService;
        private protected readonly ILanguageService LanguageService = languageService;

        [ObservableProperty]
        private MouseDeviceModel _mouseDevice;

        [ObservableProperty]
        private DeviceModel _device;

        [ObservableProperty]
        private MouseKeyType _mouseKeyType;

        [ObservableProperty]
        private MouseActionType _mouseActionType;

        [ObservableProperty]
        private bool _handSwitched;
        [ObservableProperty]
        private int _currentDefaultKeyIndex;

        [ObservableProperty]
        private MousePresetFuncModel _leftPresetFunc;
        [ObservableProperty]
        private MousePresetFuncModel _rightPresetFunc;
        [ObservableProperty]
        private MousePresetFuncModel _middlePresetFunc;
        [ObservableProperty]
        private MousePresetFuncModel _backwardPresetFunc;
        [ObservableProperty]
        private MousePresetFuncModel _forwardPresetFunc;
        [ObservableProperty]
        private MousePresetFuncModel _dpiPresetFunc;

        [ObservableProperty]
        private int _currentMousePresetFuncIndex;
        [ObservableProperty]
        private int _currentDpiSettingIndex;

        [ObservableProperty]
        private int _currentCommandIndex;
        [ObservableProperty]
        private string _openFile;
        [ObservableProperty]
        private string _openLink;

        [ObservableProperty]
        private MouseTextModel _selectedMouseText;

        [ObservableProperty]
        private bool _macroPress;
        [ObservableProperty]
        private bool _macroRelease;
        [ObservableProperty]
        private bool _macroTimes;

        /// <summary>
        /// Set to false by SnapshotPerformanceState and recomputed by CheckPerformanceDirty;
        /// nothing else in this code writes it.
        /// </summary>
        [ObservableProperty]
        private bool _isPerformanceDirty;
        /// <summary>
        /// While true, CheckPerformanceDirty returns at once, so a batch of assignments leaves
        /// IsPerformanceDirty as it was instead of recomputing it after each one.
        /// </summary>
        private bool _suppressDirtyCheck;

        /// <summary>
        /// Baseline copies taken at the last SnapshotPerformanceState. Each one pairs with one
        /// comparison in CheckPerformanceDirty, so adding a tracked setting means updating both
        /// methods.
        /// </summary>
        int _snapshotPollingRateIndex, _snapshotDebounceTimeIndex, _snapshotLodIndex, _snapshotMotionSync;
        int _snapshotRippleControl, _snapshotAngleSnapping, _snapshotMouseMode, _snapshotGlassMode;
        int _snapshotCompetitionMode, _snapshotCompetitionModeKeyType, _snapshotAngleConfig, _snapshotAngleConfigValue, _snapshotBatteryLed;
        int _snapshotMouseDpiIndex, _snapshotDpiLevelCount, _snapshotWakeup;
        /// <summary>
        /// DPI stages are kept as comma-joined strings in collection order, so one string
        /// comparison per attribute catches edited values, reordered stages and added or removed
        /// stages.
        /// </summary>
        string _snapshotDpiValues, _snapshotDpiYValues, _snapshotDpiColors;
        bool _snapshotIsXyDpiEnabled;

        [ObservableProperty]
        private int _currentMouseDpiIndex;

        [ObservableProperty]
        private bool _isXyDpiEnabled;

        [ObservableProperty]
        private int _currentPollingRateIndex;

        [ObservableProperty]
        private int _currentDebounceTimeIndex;

        [ObservableProperty]
        private int _currentLodIndex;

        [ObservableProperty]
        private int _currentWakeup;

        [ObservableProperty]
        private int _currentMotionSync;

        [ObservableProperty]
        private int _currentRippleControl;

        [ObservableProperty]
        private int _currentAngleSnapping;

        [ObservableProperty]
        private int _currentAngleConfigValue;

        [ObservableProperty]
        private int _currentBatteryLed;

        [ObservableProperty]
        private MouseTextModel _currentMouseText;

        [ObservableProperty]
        private string _currentMouseTextContent;

        [ObservableProperty]
        private MacroModel _currentMouseMacro;

        [ObservableProperty]
        private MacroModel _currentSelectedMacro;

        [ObservableProperty]
        private bool _macroRecording;

        [ObservableProperty]
        private MacroDelayKind _macroDelayKind;

        [ObservableProperty]
        private MacroActionModel _currentSelectedAction;

        [ObservableProperty]
        private ConfigModel _currentConfig;

        /// <summary>
        /// Makes the current values the new baseline and clears the dirty flag. Any later
        /// difference from these values marks the page dirty again.
        /// </summary>
        private void SnapshotPerformanceState()
        {
            _snapshotPollingRateIndex = CurrentPollingRateIndex;
            _snapshotDebounceTimeIndex = CurrentDebounceTimeIndex;
            _snapshotLodIndex = CurrentLodIndex;
            _snapshotMotionSync = CurrentMotionSync;
            _snapshotRippleControl = CurrentRippleControl;
            _snapshotAngleSnapping = CurrentAngleSnapping;
            _snapshotMouseMode = CurrentMouseMode;
            _snapshotGlassMode = CurrentGlassMode;
            _snapshotCompetitionMode = CurrentCompetitionMode;
            _snapshotCompetitionModeKeyType = CompetitionModeKeyType;
            _snapshotAngleConfig = CurrentAngleConfig;
            _snapshotAngleConfigValue = CurrentAngleConfigValue;
            _snapshotBatteryLed = CurrentBatteryLed;
            _snapshotMouseDpiIndex = CurrentMouseDpiIndex;
            _snapshotDpiLevelCount = DpiLevelCount;
            _snapshotWakeup = CurrentWakeup;
            // For example, stages showing 400, 800 and 1600 are stored as "400,800,1600".
            _snapshotDpiValues = string.Join(",", MouseDpiCollection.Select(x => x.DpiDisplayValue));
            _snapshotDpiYValues = string.Join(",", MouseDpiCollection.Select(x => x.DpiDisplayValueY));
            _snapshotDpiColors = string.Join(",", MouseDpiCollection.Select(x => x.Color));
            _snapshotIsXyDpiEnabled = IsXyDpiEnabled;
            IsPerformanceDirty = false;
        }

        /// <summary>
        /// Rebuilds the three DPI strings the same way SnapshotPerformanceState does and ORs every
        /// field comparison. The flag is true if any single setting differs from the baseline, and
        /// returns to false when every value is set back.
        /// </summary>
        private void CheckPerformanceDirty()
        {
            // This early return also leaves a flag that was already set untouched.
            if (_suppressDirtyCheck)
            {
                return;
            }
            var dpiValues = string.Join(",", MouseDpiCollection.Select(x => x.DpiDisplayValue));
            var dpiYValues = string.Join(",", MouseDpiCollection.Select(x => x.DpiDisplayValueY));
            var dpiColors = string.Join(",", MouseDpiCollection.Select(x => x.Color));
            // Tracing the DPI example: changing the second stage from 800 to 1000 yields
            // "400,1000,1600", which differs from the baseline, so the flag becomes true. Setting
            // it back to 800 makes the strings equal again.
            IsPerformanceDirty =
                CurrentPollingRateIndex != _snapshotPollingRateIndex ||
                CurrentDebounceTimeIndex != _snapshotDebounceTimeIndex ||
                CurrentLodIndex != _snapshotLodIndex ||
                CurrentMotionSync != _snapshotMotionSync ||
                CurrentRippleControl != _snapshotRippleControl ||
                CurrentAngleSnapping != _snapshotAngleSnapping ||
                CurrentMouseMode != _snapshotMouseMode ||
                CurrentGlassMode != _snapshotGlassMode ||
                CurrentCompetitionMode != _snapshotCompetitionMode ||
                CompetitionModeKeyType != _snapshotCompetitionModeKeyType ||
                CurrentAngleConfig != _snapshotAngleConfig ||
                CurrentAngleConfigValue != _snapshotAngleConfigValue ||
                CurrentBatteryLed != _snapshotBatteryLed ||
                CurrentMouseDpiIndex != _snapshotMouseDpiIndex ||
                DpiLevelCount != _snapshotDpiLevelCount ||
                CurrentWakeup != _snapshotWakeup ||
                IsXyDpiEnabled != _snapshotIsXyDpiEnabled ||
                dpiValues != _snapshotDpiValues ||
                dpiYValues != _snapshotDpiYValues ||
                dpiColors != _snapshotDpiColors;
        }

        /// <summary>
        /// Can be called repeatedly without stacking handlers, because every attach is preceded by
        /// a detach, and removing a handler that is not attached does nothing in C#.
        /// </summary>
        private void SubscribeDpiItemChanges()
        {
            foreach (var item in MouseDpiCollection)
            {
                // Without this detach, a second call would subscribe the handler twice and
                // CheckPerformanceDirty would run twice per edit.
                item.PropertyChanged -= OnDpiItemPropertyChanged;
                item.PropertyChanged += OnDpiItemPropertyChanged;
            }
            MouseDpiCollection.CollectionChanged -= OnDpiCollectionChanged;
            MouseDpiCollection.CollectionChanged += OnDpiCollectionChanged;
        }

        /// <summary>
        /// Keeps item subscriptions in step with the collection's contents. It does not call
        /// CheckPerformanceDirty itself, so adding or removing a stage only affects the flag on the
        /// next check.
        /// </summary>
        private void OnDpiCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (MouseDpiModel item in e.NewItems)
                {
                    // The detach guards against an item that arrives already subscribed getting a
                    // second handler.
                    item.PropertyChanged -= OnDpiItemPropertyChanged;
                    item.PropertyChanged += OnDpiItemPropertyChanged;
                }
            }
            if (e.OldItems != null)
            {
                foreach (MouseDpiModel item in e.OldItems)
                {
                    // Detaching removed items stops edits on stages that are no longer in the list
                    // from triggering dirty checks.
                    item.PropertyChanged -= OnDpiItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Reacts only to the three properties that CheckPerformanceDirty serializes. Changes to
        /// any other item property are ignored.
        /// </summary>
        private void OnDpiItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MouseDpiModel.DpiDisplayValue) ||
                e.PropertyName == nameof(MouseDpiModel.DpiDisplayValueY) ||
                e.PropertyName == nameof(MouseDpiModel.Color))
            {
                CheckPerformanceDirty();
            }
        }

        /// <summary>
        /// Picks a default DPI table from the sensor's stage count and top DPI. The 26k table is
        /// used only when both limits are small: for example, 6 stages at 26000 gives
        /// DefaultDpiValues6_26k.
        /// </summary>
        private static int[] GetDefaultDpiValuesForDevice(int maxStages, int maxDpiValue)
        {
            if (maxDpiValue <= 26000 && maxStages <= 6)
            {
                return DefaultDpiValues6_26k;
            }
            // If either limit is larger, the stage count decides. For example, 7 stages gives
            // DefaultDpiValues7, while 6 stages at 30000 gives DefaultDpiValues6_40k.
            return maxStages >= 7 ? DefaultDpiValues7 : DefaultDpiValues6_40k;
        }

        /// <summary>
        /// Returns the default DPI for one stage. The table choice here differs from
        /// GetDefaultDpiValuesForDevice: a top DPI of 26000 or less always selects the 26k table,
        /// whatever levelCount is.
        /// </summary>
        private int GetDefaultDpiValue(int index, int levelCount)
        {
            // When there is no device or no sensor info, the code treats the device as a 40000-DPI
            // sensor, so the choice falls to levelCount.
            var maxDpi = MouseDevice?.MouseInfo?.MaxDpiValue ?? 40000;
            int[] defaults;
            if (maxDpi <= 26000)
            {
                defaults = DefaultDpiValues6_26k;
            }
            else if (levelCount >= 7)
            {
                defaults = DefaultDpiValues7;
            }
            else
            {
                defaults = DefaultDpiValues6_40k;
            }

            // Indexes past the end of the table repeat its last entry, so stage counts beyond the
            // table length still get a value. Index must not be negative, or the array access
            // throws.
            if (index >= defaults.Length)
            {
                return defaults[defaults.Length - 1];
            }
            return defaults[index];
        }

        /// <summary>
        /// Exposes the 0-based debounce index as a 1-based value. For example, value 4 corresponds
        /// to index 3.
        /// </summary>
        public int CurrentDebounceTimeValue
        {
            get => CurrentDebounceTimeIndex + 1;
            set => CurrentDebounceTimeIndex = value - 1;
        }
        public bool IsWakeupEnabled
        {
            // Wake-up uses 1 for on, the opposite of the flags below.
            get => CurrentWakeup == 1;
            set => CurrentWakeup = value ? 1 : 0;
        }
        public bool IsMotionSyncEnabled
        {
            // For this flag and the following ones, 0 means enabled and any non-zero value reads
            // as disabled.
            get => CurrentMotionSync == 0;
            set => CurrentMotionSync = value ? 0 : 1;
        }
        public bool IsRippleControlEnabled
        {
            get => CurrentRippleControl == 0;
            set => CurrentRippleControl = value ? 0 : 1;
        }
        public bool IsAngleSnappingEnabled
        {
            get => CurrentAngleSnapping == 0;
            set => CurrentAngleSnapping = value ? 0 : 1;
        }
        public bool IsGlassModeEnabled
        {
            get => CurrentGlassMode == 0;
            set => CurrentGlassMode = value ? 0 : 1;
        }
        /// <summary>
        /// Also keeps CompetitionModeKeyType consistent: it is -1 whenever the mode is off, and
        /// never negative while the mode is on.
        /// </summary>
        public bool IsCompetitionModeEnabled
        {
            get => CurrentCompetitionMode == 0;
            set
            {
                CurrentCompetitionMode = value ? 0 : 1;
                if (value)
                {
                    // Turning the mode on keeps an existing key type of 0 or more and replaces
                    // only -1 (or any negative value) with 0.
                    if (CompetitionModeKeyType < 0)
                    {
                        CompetitionModeKeyType = 0;
                    }
                }
                else
                {
                    CompetitionModeKeyType = -1;
                }
            }
        }
        public bool IsAngleConfigEnabled
        {
            get => CurrentAngleConfig == 0;
            set => CurrentAngleConfig = value ? 0 : 1;
        }
        public bool IsBatteryLedEnabled
        {
            get => CurrentBatteryLed == 0;
            set => CurrentBatteryLed = value ? 0 : 1;
        }

        /// <summary>
        /// Builds a mask in which the first entry whose text contains minRate, and every entry
        /// after it, are enabled. For example, with entries 125Hz, 250Hz, 500Hz and 1000Hz and
        /// minRate "500", the mask is false, false, true, true.
        /// </summary>
        private void UpdatePollingRateItemEnabled(string minRate)
        {
            var collection = new ObservableCollection<bool>();
            // A null minRate starts already enabled, so every entry is allowed. A non-null minRate
            // that matches no entry leaves every entry disabled.
            var limited = minRate == null;

            for (int p = 0; p < PollingRateCollection.Count; p++)
            {
                // Matching is by substring, and only the first match switches the mask on; later
                // entries stay enabled regardless of their text.
                if (!limited && PollingRateCollection[p].Contains(minRate))
                {
                    limited = true;
                }
                collection.Add(limited);
            }
            // Assigns a fresh collection rather than editing the existing one, so anything holding
            // the property sees a whole new mask.
            PollingRateItemEnabled = collection;
        }

        /// <summary>
        /// Selects the first entry whose text contains keyword. If nothing matches, the current
        /// index is left unchanged.
        /// </summary>
        private void SetPollingRateByKeyword(string keyword)
        {
            for (int i = 0; i < PollingRateCollection.Count; i++)
            {
                if (PollingRateCollection[i].Contains(keyword))
                {
                    CurrentPollingRateIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Moves the selection to the first enabled entry when the current one is disabled. With
        /// the mask above, index 0 becomes 2.
        /// </summary>
        private void ClampPollingRateToEnabled()
        {
            // An index outside the mask is left alone, and so is the index when no entry is
            // enabled, since the loop then finds nothing to move to.
            if (CurrentPollingRateIndex < PollingRateItemEnabled.Count &&
                !PollingRateItemEnabled[CurrentPollingRateIndex])
            {
                for (int i = 0; i < PollingRateItemEnabled.Count; i++)
                {
                    if (PollingRateItemEnabled[i])
                    {
                        CurrentPollingRateIndex = i;
                        return;
                    }
                }
            }
        }
    }
}
