/*
 * Builds a sync list of the user's gamepad, keyboard and mouse profiles by pairing local Config
 * records with the cloud list on their id and rating each pair by modification time. Activating
 * the view model starts the first load. The upload and download commands check login, ask for
 * confirmation, hand the transfer to SyncService, show a notice and then rebuild the list. A
 * download also moves the main region to a settings page for the current devices. IsLoading is
 * shared by all three commands, and each one resets it in its finally block.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Alnoto.HttpApi.Contracts.Configs;
using Alnoto.Messages;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Services;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Domain.Configs;
using Newtonsoft.Json;
using Prism.Navigation;
using Prism.Navigation.Regions;
using Prism.Dialogs;
using System.Collections.Generic;
using Alnoto.Core.Controls.Notices;
using Alnoto.Services;

namespace Alnoto.ViewModels.Profiles
{
    /// <summary>
    /// 配置同步页面的ViewModel
    /// </summary>
    public partial class ConfigSyncViewModel : ObservableRecipient
    {
        /// <summary>
        /// Profile metadata lives in IConfigStorageService, while each kind's device settings live
        /// in its own storage service, linked to the metadata record by ConfigId. Every lookup
        /// below goes through that link.
        /// </summary>
        private readonly IConfigApiService _configApiService;
        private readonly IConfigStorageService _configStorageService;
        private readonly IGamepadConfigStorageService _gamepadConfigStorageService;
        private readonly IKeyboardConfigStorageService _keyboardConfigStorageService;
        private readonly IMouseConfigStorageService _mouseConfigStorageService;
        private readonly IModalService _modalService;
        private readonly ILanguageService _languageService;
        /// <summary>
        /// The upload and download commands leave the actual transfer to this service and only
        /// interpret its boolean result.
        /// </summary>
        private readonly SyncService _syncService;
        /// <summary>
        /// After a successful download, this is used to navigate "MainRegion" to a settings page.
        /// </summary>
        private readonly IRegionManager _regionManager;

        /// <summary>
        /// Set to true while a load, upload or download runs, and set back to false in each finally
        /// block. The generated IsLoading property raises change notifications for the view.
        /// </summary>
        [ObservableProperty]
        private bool _isLoading;

        /// <summary>
        /// The same collection instance is kept for the whole lifetime. Loads clear it and refill
        /// it, so anything bound to it sees the changes without the property being reassigned.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ConfigSyncItem> _configSyncItems = new ObservableCollection<ConfigSyncItem>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="configApiService">配置API服务</param>
        /// <param name="configStorageService">配置存储服务</param>
        /// <param name="gamepadConfigStorageService">手柄配置存储服务</param>
        /// <param name="keyboardConfigStorageService">键盘配置存储服务</param>
        /// <param name="mouseConfigStorageService">鼠标配置存储服务</param>
        /// <param name="modalService">弹窗服务</param>
        /// <param name="languageService">语言服务</param>
        /// <param name="syncService">同步服务</param>
        /// <param name="regionManager">区域管理器</param>
        public ConfigSyncViewModel(
            IConfigApiService configApiService,
            IConfigStorageService configStorageService,
            IGamepadConfigStorageService gamepadConfigStorageService,
            IKeyboardConfigStorageService keyboardConfigStorageService,
            IMouseConfigStorageService mouseConfigStorageService,
            IModalService modalService,
            ILanguageService languageService,
            SyncService syncService,
            IRegionManager regionManager)
        {
            _configApiService = configApiService;
            _configStorageService = configStorageService;
            _gamepadConfigStorageService = gamepadConfigStorageService;
            _keyboardConfigStorageService = keyboardConfigStorageService;
            _mouseConfigStorageService = mouseConfigStorageService;
            _modalService = modalService;
            _languageService = languageService;
            _syncService = syncService;
            _regionManager = regionManager;

            // 默认启用消息接收
            IsActive = true;
        }

        /// <summary>
        /// 页面激活时自动加载
        /// </summary>
        protected override void OnActivated()
        {
            // Setting IsActive to true in the constructor makes ObservableRecipient call this
            // method, so the list starts loading as soon as the view model is built.
            base.OnActivated();
            // The returned task is not awaited, so activation returns while the cloud request is
            // still pending. LoadConfigsAsync catches and reports its own failures.
            LoadConfigsAsync();
        }

        /// <summary>
        /// 加载配置列表（本地和云端）并进行比对
        /// </summary>
        [RelayCommand]
        private async Task LoadConfigsAsync()
        {
            // Only a boxed bool true counts as logged in. A missing key gives null, and null,
            // false or any other type all fail the "is not true" pattern.
            var loggedInObj = Application.Current.Properties["LoggedIn"];
            if (loggedInObj is not true)
            {
                // Returns before IsLoading is touched, so a logged-out user sees only the notice
                // and the list keeps its previous rows.
                await _modalService.InfoAsync(
                    _languageService.L("L.Notice"),
                    _languageService.L("L.ConfigSync.PleaseLoginFirst"));
                return;
            }


            // Raised only after the login check passes, and the finally block below always lowers
            // it again.
            IsLoading = true;

            // Local records of any other ConfigKind are dropped here, so they never appear in the
            // list.
            try
            {
                // 1. 获取本地配置
                var localConfigs = _configStorageService.GetList()
                    .Where(c => c.ConfigKind == ConfigKind.Gamepad ||
                               c.ConfigKind == ConfigKind.Keyboard ||
                               c.ConfigKind == ConfigKind.Mouse)
                    .ToList();

                // 2. 获取云端配置列表
                var cloudConfigsResult = await _configApiService.GetUserConfigsAsync();
                // Starts as an empty list, so a null response, a code other than 0 or 200, or null
                // Data all give a list where every local profile shows as local-only.
                var cloudConfigs = new List<UserConfigDto>();
                if (cloudConfigsResult != null)
                {
                    // Both 0 and 200 are accepted as success codes for this call.
                    if (cloudConfigsResult.Code == 0 || cloudConfigsResult.Code == 200)
                    {
                        if (cloudConfigsResult.Data != null)
                        {
                            cloudConfigs = cloudConfigsResult.Data;
                        }
                    }
                }

                // 3. 进行配置比对
                var syncItems = MergeConfigs(localConfigs, cloudConfigs);

                // The rows are rebuilt in ConfigName order using the default string comparer. For
                // example, profiles named "Zeta", "alpha" and "Beta" are listed under the current
                // culture's ordering, not in the order the merge produced them.
                ConfigSyncItems.Clear();
                foreach (var item in syncItems.OrderBy(i => i.ConfigName))
                {
                    ConfigSyncItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Any failure from storage, the API or the merge ends here with ex.Message in the
                // dialog. If it happens before the Clear call, the rows from the previous load
                // stay visible.
                await _modalService.InfoAsync(
                    _languageService.L("L.ConfigSync.Error"),
                    _languageService.L("L.ConfigSync.LoadFailed", ex.Message));
            }
            finally
            {
                // Runs after both the success path and the error dialog, so the busy state never
                // stays set after a load.
                IsLoading = false;
            }
        }


        /// <summary>
        /// 上传至账户
        /// </summary>
        /// <param name="item">同步项</param>
        [RelayCommand]
        private async Task UploadConfigAsync(ConfigSyncItem item)
        {
            // A row with no local copy has nothing to upload, so the command does nothing for it,
            // including showing no dialog.
            if (item == null || !item.HasLocal)
                return;

            // 检查登录状态
            var loggedInObj = Application.Current.Properties["LoggedIn"];
            // Login is checked again at command time because the state may have changed since the
            // list was loaded.
            if (loggedInObj is not true)
            {
                await _modalService.InfoAsync(
                    _languageService.L("L.Notice"),
                    _languageService.L("L.ConfigSync.PleaseLoginFirst"));
                return;
            }

            // 确认上传
            var confirmResult = await _modalService.ConfirmAsync(
                _languageService.L("L.ConfigSync.ConfirmUpload"),
                _languageService.L("L.ConfigSync.ConfirmUploadMessage", item.ConfigName),
                _languageService.L("L.Confirm"),
                _languageService.L("L.Cancel"));

            // Any result other than Yes, such as Cancel or closing the dialog, leaves before
            // IsLoading is raised.
            if (confirmResult.Result != Prism.Dialogs.ButtonResult.Yes)
                return;

            IsLoading = true;

            try
            {
                // 获取本地配置
                var config = _configStorageService.Get(item.ConfigId);
                // The row may be stale if the profile was deleted locally after the list was
                // built. The method returns inside the try block, so finally still clears
                // IsLoading.
                if (config == null)
                {
                    await _modalService.InfoAsync(
                        _languageService.L("L.ConfigSync.Error"),
                        _languageService.L("L.ConfigSync.LocalConfigNotFound"));
                    return;
                }

                // The transfer is left to SyncService with autoSwitch set. A false result is
                // turned into an exception so that it ends in the same UploadError dialog as a
                // thrown failure.
                var uploadResult = await _syncService.UploadSingleConfigToCloudAsync(config.Id, autoSwitch: true);
                if (!uploadResult)
                {
                    throw new Exception(_languageService.L("L.ConfigSync.UploadFailed"));
                }


                // Shows a non-blocking info notice naming the profile before the list is
                // refreshed.
                Alnoto.Core.Controls.Notices.Notice.Show(new Alnoto.Core.Controls.Notices.NoticeInfo()
                {
                    Message = _languageService.L("L.ConfigSync.UploadSuccess", item.ConfigName),
                    NoticeType = Alnoto.Core.Controls.Notices.NoticeType.Info,
                });

                // 刷新列表
                await Task.Delay(800);
                // Rebuilding the list updates this row's status after the upload. LoadConfigsAsync
                // handles its own errors and sets IsLoading itself, and the finally block below
                // sets it to false once more.
                await LoadConfigsAsync();
            }
            catch (Exception ex)
            {
                await _modalService.InfoAsync(
                    _languageService.L("L.ConfigSync.Error"),
                    _languageService.L("L.ConfigSync.UploadError", ex.Message));
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// 下载至本地
        /// </summary>
        /// <param name="item">同步项</param>
        [RelayCommand]
        private async Task DownloadConfigAsync(ConfigSyncItem item)
        {
            // A row with no cloud copy has nothing to download, so the command does nothing for
            // it.
            if (item == null || !item.HasCloud)
                return;

            // 检查登录状态
            var loggedInObj = Application.Current.Properties["LoggedIn"];
            if (loggedInObj is not true)
            {
                await _modalService.InfoAsync(
                    _languageService.L("L.Notice"),
                    _languageService.L("L.ConfigSync.PleaseLoginFirst"));
                return;
            }

            // 确认下载
            string message = item.HasLocal
                ? _languageService.L("L.ConfigSync.ConfirmDownloadMessage", item.ConfigName)
                : _languageService.L("L.ConfigSync.ConfirmDownloadMessage", item.ConfigName).Split('\n')[0];

            // When the profile has no local copy, the message shows only the text before the first
            // line break of the localized string. If that string has no line break, the full text
            // is shown.
            var confirmResult = await _modalService.ConfirmAsync(
                _languageService.L("L.ConfigSync.ConfirmDownload"),
                message,
                _languageService.L("L.Confirm"),
                _languageService.L("L.Cancel"));

            // As with upload, only Yes continues. Anything else returns before the busy state is
            // raised.
            if (confirmResult.Result != Prism.Dialogs.ButtonResult.Yes)
                return;

            IsLoading = true;

            try
            {
                // The download is left to SyncService with autoSwitch set. A false result is
                // raised as an exception so that it reaches the DownloadError dialog.
                var downloadResult = await _syncService.DownloadSingleConfigFromCloudAsync(item.ConfigId, autoSwitch: true);
                if (!downloadResult)
                {
                    throw new Exception(_languageService.L("L.ConfigSync.DownloadFailed"));
                }

                Alnoto.Core.Controls.Notices.Notice.Show(new Alnoto.Core.Controls.Notices.NoticeInfo()
                {
                    Message = _languageService.L("L.ConfigSync.DownloadSuccess", item.ConfigName),
                    NoticeType = Alnoto.Core.Controls.Notices.NoticeType.Info,
                });

                // 下载成功后，延迟300ms再跳转到配置页面
                await Task.Delay(300);

                // 跳转到当前配置类型对应的配置页面
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // This block runs synchronously on the UI thread through Dispatcher.Invoke.
                    // Every exception in it is caught and ignored, so a navigation problem never
                    // turns a finished download into an error, and the list refresh after it still
                    // runs.
                    try
                    {
                        // The region is read by name from the region manager. If it is null, no
                        // navigation happens.
                        var region = _regionManager.Regions["MainRegion"];
                        if (region != null)
                        {
                            // Only the first active view is checked. With no active view, the
                            // current page stays as it is.
                            var currentView = region.ActiveViews.FirstOrDefault();
                            if (currentView != null)
                            {
                                // 检查当前页面类型
                                var viewName = currentView.GetType().Name;

                                // 如果当前是配置页面（GamepadSettingView、KeyboardSettingView 或 MouseSettingView）
                                if (viewName == "GamepadSettingView" ||
                                    viewName == "KeyboardSettingView" ||
                                    viewName == "MouseSettingView")
                                {
                                    // 发送消息获取当前设备列表
                                    var responseMsg = Messenger.Send<Alnoto.Messages.DeviceListRequestMessage>();
                                    // The device list comes from whichever recipient answers the
                                    // request message. A null message or a null Response both
                                    // leave currentDevices null.
                                    var currentDevices = responseMsg?.Response;

                                    // With no devices there is nothing to configure, so the lambda
                                    // returns and the page does not change.
                                    if (currentDevices == null || currentDevices.Count == 0)
                                    {
                                        return;
                                    }

                                    // 查找是否有相应类型的设备序列
                                    if (item.ConfigKind == ConfigKind.Gamepad)
                                    {
                                        // 查找是否有 SteamVirtualGamepad 类型的设备
                                        var steamDevice = currentDevices.FirstOrDefault(d => d.DeviceType == DeviceType.SteamVirtualGamepad);
                                        // For a gamepad profile, a SteamVirtualGamepad device
                                        // takes priority: that single device is passed as
                                        // "DeviceModel" to GamepadConfigView. Without one, the
                                        // whole device list goes to ConfigView instead.
                                        if (steamDevice != null)
                                        {
                                            var navigationParameters = new Prism.Navigation.NavigationParameters();
                                            navigationParameters.Add("DeviceModel", steamDevice);
                                            _regionManager.RequestNavigate(
                                                "MainRegion",
                                                "GamepadConfigView",
                                                navigationParameters);
                                        }
                                        else
                                        {
                                            // Gamepad profiles without a SteamVirtualGamepad
                                            // device go to ConfigView with the full device
                                            // collection.
                                            var navigationParameters = new Prism.Navigation.NavigationParameters();
                                            navigationParameters.Add("DeviceCollection", currentDevices);
                                            _regionManager.RequestNavigate(
                                                "MainRegion",
                                                nameof(Alnoto.Views.Configs.ConfigView),
                                                navigationParameters);
                                        }
                                    }
                                    else
                                    {
                                        // Keyboard and mouse profiles always go to ConfigView,
                                        // with every current device passed as "DeviceCollection".
                                        var navigationParameters = new Prism.Navigation.NavigationParameters();
                                        navigationParameters.Add("DeviceCollection", currentDevices);

                                        _regionManager.RequestNavigate(
                                            "MainRegion",
                                            nameof(Alnoto.Views.Configs.ConfigView),
                                            navigationParameters);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                });

                // 刷新列表
                await LoadConfigsAsync();
            }
            catch (Exception ex)
            {
                // Failures from SyncService, the false-result exception and errors from the notice
                // all end here. Errors from the list refresh are reported inside LoadConfigsAsync
                // instead.
                await _modalService.InfoAsync(
                    _languageService.L("L.ConfigSync.Error"),
                    _languageService.L("L.ConfigSync.DownloadError", ex.Message));
            }
            finally
            {
                // Runs after the refresh has already reset IsLoading, and also covers the error
                // path.
                IsLoading = false;
            }
        }

        /// <summary>
        /// 合并本地和云端配置列表
        /// </summary>
        /// <param name="localConfigs">本地配置列表</param>
        /// <param name="cloudConfigs">云端配置列表</param>
        /// <returns>合并后的配置同步列表</returns>
        private List<ConfigSyncItem> MergeConfigs(
            List<Config> localConfigs,
            List<UserConfigDto> cloudConfigs)
        {
            // Works in two passes. First each local profile is matched to a cloud entry by id.
            // Then cloud entries without a local match are added as CloudOnly. For example, local
            // {A, B} and cloud {B, C} give A LocalOnly, B rated by time, and C CloudOnly. Each
            // pass scans the other list once for every item.
            var result = new List<ConfigSyncItem>();

            // 处理本地配置
            foreach (var local in localConfigs)
            {
                var cloud = cloudConfigs.FirstOrDefault(c => c.ConfigId == local.Id);
                // Falls back to CreationTime when the profile has never been modified.
                DateTime? localTime = local.LastModificationTime ?? local.CreationTime;
                DateTime? cloudTime = null;

                if (cloud != null)
                {
                    // ToLocalTime treats an Unspecified kind as UTC and leaves a Local kind
                    // unchanged, so the time shown always follows the user's time zone.
                    cloudTime = cloud.LastModificationTime.ToLocalTime();
                }

                var item = new ConfigSyncItem
                {
                    ConfigId = local.Id,
                    ConfigName = local.ConfigName,
                    ConfigKind = local.ConfigKind,
                    DeviceModel = local.DeviceModel,
                    HasLocal = true,
                    LocalModificationTime = localTime,
                    HasCloud = cloud != null,
                    CloudModificationTime = cloudTime,
                    Status = CalculateStatus(local, cloud)
                };

                result.Add(item);
            }

            // 处理云端独有的配置
            foreach (var cloud in cloudConfigs)
            {
                // With duplicate cloud ids and no local match, each duplicate gets its own row.
                if (!localConfigs.Any(l => l.Id == cloud.ConfigId))
                {
                    // API返回的是UTC时间，转换为本地时间显示
                    var cloudTime = cloud.LastModificationTime.ToLocalTime();

                    result.Add(new ConfigSyncItem
                    {
                        ConfigId = cloud.ConfigId,
                        ConfigName = cloud.ConfigName,
                        ConfigKind = (ConfigKind)(cloud.ConfigType - 1), // ConfigType: 1-Gamepad, 2-Keyboard, 3-Mouse
                        DeviceModel = cloud.ConfigDevice,
                        HasLocal = false,
                        LocalModificationTime = null,
                        HasCloud = true,
                        CloudModificationTime = cloudTime, // 已转换为本地时间
                        Status = ConfigSyncStatus.CloudOnly
                    });
                }
            }

            // The rows are in local-then-cloud order. LoadConfigsAsync sorts them by name
            // afterwards.
            return result;
        }

        /// <summary>
        /// 计算同步状态
        /// </summary>
        /// <param name="local">本地配置</param>
        /// <param name="cloud">云端配置</param>
        /// <returns>同步状态</returns>
        private ConfigSyncStatus CalculateStatus(Config local, UserConfigDto cloud)
        {
            // Null checks come first, so the time comparison below always has both sides.
            if (local == null && cloud == null)
                return ConfigSyncStatus.Synced;

            if (local == null)
                return ConfigSyncStatus.CloudOnly;

            if (cloud == null)
                return ConfigSyncStatus.LocalOnly;

            // Uses the same fallback to CreationTime as MergeConfigs, so the status agrees with
            // the local time shown in the row.
            DateTime? localTime = local.LastModificationTime ?? local.CreationTime;

            // API返回的是UTC时间，转换为本地时间进行比较
            DateTime cloudTime;

            // 如果时间已经是本地时间，直接使用
            if (cloud.LastModificationTime.Kind == DateTimeKind.Utc || cloud.LastModificationTime.Kind == DateTimeKind.Unspecified)
            {
                // UTC时间需要转换为本地时间
                cloudTime = cloud.LastModificationTime.ToLocalTime();
            }
            else
            {
                // 本地时间直接使用
                cloudTime = cloud.LastModificationTime;
            }


            // 转换为相同的比较基准（排除毫秒差异）
            var localTimeComparable = localTime.HasValue
                ? new DateTime(localTime.Value.Year, localTime.Value.Month, localTime.Value.Day,
                               localTime.Value.Hour, localTime.Value.Minute, localTime.Value.Second)
                : (DateTime?)null;

            // Both times are cut to whole seconds, which also gives them Unspecified kind, before
            // subtracting. For example, local 10:00:05.9 and cloud 10:00:03.1 become 05 and 03, a
            // difference of 2, which counts as Synced. Local 10:00:06.0 and cloud 10:00:03.9
            // become 06 and 03, a difference of 3, which counts as LocalNewer even though the real
            // gap is 2.1 seconds.
            var cloudTimeComparable = new DateTime(cloudTime.Year, cloudTime.Month, cloudTime.Day,
                                                  cloudTime.Hour, cloudTime.Minute, cloudTime.Second);

            // With no local time, any cloud time after DateTime.MinValue makes the local copy
            // count as older. A cloud time equal to MinValue counts as Synced.
            if (localTimeComparable == null)
            {
                // 如果本地时间为null，但云端时间存在，只有在云端有意义的时间时才考虑本地更旧
                // 如果云端时间也是默认值，视为已同步
                return cloudTimeComparable > DateTime.MinValue ? ConfigSyncStatus.LocalOld : ConfigSyncStatus.Synced;
            }

            // 允许2秒误差内视为同步
            var timeDiff = Math.Abs((localTimeComparable.Value - cloudTimeComparable).TotalSeconds);

            // A gap of up to 2 seconds either way counts as Synced, so small clock or rounding
            // differences between the two stores do not show as changes.
            if (timeDiff <= 2)
            {
                return ConfigSyncStatus.Synced;
            }

            // Outside the tolerance, whichever side is later decides the status: a later local
            // time gives LocalNewer and a later cloud time gives LocalOld.
            return localTimeComparable > cloudTimeComparable
                ? ConfigSyncStatus.LocalNewer
                : ConfigSyncStatus.LocalOld;
        }
    }
}
