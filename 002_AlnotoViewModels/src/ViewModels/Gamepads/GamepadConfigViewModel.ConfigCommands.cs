/*
 * Keeps the list of gamepad profiles for the connected device and acts on the one in
 * CurrentConfig. LoadConfigs fills ConfigCollection from storage and picks the selected profile.
 * When storage has none, it creates a default profile first. Rename, reset and remove ask the user
 * through a dialog, write the change through the storage services, then send UploadConfigMessage
 * or RemoveConfigMessage. Export writes the profile, all its gamepad configs and its macros with
 * their actions as one BSON file, and import reads that same shape back into storage. Most
 * commands swallow every exception, so a failure leaves no trace beyond a partly applied change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AutoMapper;
using Alnoto.Messages;
using Alnoto.Services;
using Alnoto.Shared.Messages;
using Alnoto.Shared.Messages.Configs;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Macros;
using Alnoto.Shared.Services;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Contracts.Macros;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Prism.Dialogs;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Prism.Navigation.Regions;
using Alnoto.Shared.Models.Devices;
using Alnoto.Storage.Contracts.Core;
using Alnoto.Storage.Domain.Configs;
using Alnoto.Storage.Domain.Macros;

namespace Alnoto.ViewModels.Gamepads
{
    public partial class GamepadConfigViewModel : ObservableRecipient, INavigationAware, IRegionAware,
        IRecipient<DeviceDisconnectMessage>,
        IRecipient<GotoHomeMessage>,
        IRecipient<LoadingTimeoutMessage>,
        ITurboAware,
        IMotorAware,
        ILightAware,
        IRockerAware,
        ITriggerAware,
        IKeyMapAware,
        IGamepadFullAware,
        ISensorAware
    {
        /// <summary>
        /// Clean up config that was created but never committed via ConfigRenameView
        /// </summary>
        private void CleanupPendingConfig()
        {
            // With nothing pending this returns at once; every other path clears the field in the
            // finally block, so a second call does nothing.
            if (_pendingCreateConfig == null)
                return;

            // Exceptions from the delete or update are swallowed, and the pending reference is
            // still dropped, so the cleanup is not retried.
            try
            {
                // Remove the config from DB
                ConfigStorageService.Delete(_pendingCreateConfig.Id);

                // Remove from collection
                if (ConfigCollection.Contains(_pendingCreateConfig))
                {
                    // The removal is made only when this same model object is still in the
                    // collection.
                    ConfigCollection.Remove(_pendingCreateConfig);
                }

                // If CurrentConfig was the pending config, switch to default
                if (CurrentConfig?.Id == _pendingCreateConfig.Id)
                {
                    // If no profile is flagged IsDefault, CurrentConfig keeps pointing at the
                    // profile just deleted.
                    var defaultConfig = ConfigCollection.FirstOrDefault(c => c.IsDefault);
                    if (defaultConfig != null)
                    {
                        // _isNavigating is true only while CurrentConfig switches and the default
                        // profile's selected flag is written.
                        _isNavigating = true;
                        CurrentConfig = defaultConfig;
                        defaultConfig.IsSelected = true;
                        // The selected flag is persisted so that the next LoadConfigs picks this
                        // profile through IsSelected.
                        ConfigStorageService.Update(Mapper.Map<ConfigModel, Config>(defaultConfig));
                        _isNavigating = false;
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                _pendingCreateConfig = null;
            }
        }

        [RelayCommand]
        private async Task RenameConfigAsync()
        {
            try
            {
                if (CurrentConfig == null) { return; }
                // The dialog receives the current name under "ConfigName" and hands the new one
                // back under the same key.
                IDialogResult result = await DialogService.ShowDialogAsync("ConfigRenameView",
                    new DialogParameters() { { "ConfigName", CurrentConfig.ConfigName } });

                // Any result other than Yes, such as cancel or closing the window, leaves the name
                // unchanged.
                if (result.Result != ButtonResult.Yes) { return; }

                string configName = result.Parameters.GetValue<string>("ConfigName") ?? string.Empty;
                // A null or empty name is rejected, but a name made only of spaces passes, since
                // only IsNullOrEmpty is checked.
                if (string.IsNullOrEmpty(configName)) { return; }

                CurrentConfig.ConfigName = configName;


                // The model is mapped back to a storage entity to persist the rename, and only
                // then is the upload announced.
                ConfigStorageService.Update(Mapper.Map<ConfigModel, Config>(CurrentConfig));
                Messenger.Send(new UploadConfigMessage());
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Import local config file
        /// </summary>
        [RelayCommand]
        private Task ImportConfigAsync()
        {
            // The method runs synchronously and returns a completed task on every path; malformed
            // BSON or storage errors end in the catch and the final return.
            try
            {
                // Select file
                var openFileDialog = new OpenFileDialog()
                {
                    DefaultExt = "cfg",
                    Filter = "Configuration files (*.cfg)|*.cfg"
                };

                // ShowDialog returns a nullable bool, so only an explicit true continues.
                if (openFileDialog.ShowDialog() != true) { return Task.CompletedTask; }
                if (!File.Exists(openFileDialog.FileName)) { return Task.CompletedTask; }
                var fileBytes = File.ReadAllBytes(openFileDialog.FileName);
                using var memoryStream = new MemoryStream(fileBytes);

                // Read BSON data
                using var ms = new BsonDataReader(memoryStream);
                var jsonSerializer = new JsonSerializer();
                // The deserialized shape must match what ExportConfigAsync writes: profile,
                // gamepad configs and macros.
                var configExport = jsonSerializer.Deserialize<ConfigExportModel<Config, GamepadConfig>>(ms);

                // Validate
                if (configExport == null || configExport.DeviceType != 0 || configExport.Config == null)
                {
                    // A DeviceType of 0 is the only value ExportConfigAsync writes; other values
                    // or a missing profile abort silently.
                    return Task.CompletedTask;
                }

                // Check if config already exists
                if (ConfigStorageService.Exists(item => item.Id == configExport.Config.Id))
                {
                    // The notice is started without being awaited, so the method returns while the
                    // notice is still open.
                    ModalService.InfoAsync(LanguageService.L("L.Notice"), LanguageService.L("L.Config.Export.Exist"));
                    return Task.CompletedTask;
                }

                // The imported profile starts unselected so the current selection stays put. It
                // takes the connected device's model so LoadConfigs' per-model query finds it.
                configExport.Config.IsSelected = false;
                configExport.Config.DeviceModel = Device.DeviceMode;

                // Insert config
                ConfigStorageService.Create(configExport.Config);
                // The entity is read back by the same Id that was just inserted, and that stored
                // copy is what enters the list.
                var config = ConfigStorageService.Get(configExport.Config.Id);
                ConfigCollection.Add(Mapper.Map<Config, ConfigModel>(config));

                // Select the config with the most recent creation time
                var bestGamepadConfig = configExport.DeviceConfigs
                    .OrderByDescending(x => x.CreationTime)
                    .FirstOrDefault();

                // Only the newest gamepad config is kept; with configs created at 10:00 and 11:00,
                // the 11:00 one is imported and the other is dropped.
                if (bestGamepadConfig != null)
                {
                    // The existence check uses the exported Id, before it is replaced; if that Id
                    // is already stored, no gamepad config is imported.
                    if (!GamepadConfigStorageService.Exists(item => item.Id == bestGamepadConfig.Id))
                    {
                        // It gets a fresh Id and is tied to the imported profile, with device and
                        // cloud links cleared and NeedHardwareSync set.
                        bestGamepadConfig.Id = Guid.NewGuid();
                        bestGamepadConfig.ConfigId = config.Id;
                        bestGamepadConfig.DeviceId = null;
                        bestGamepadConfig.NeedHardwareSync = true;
                        bestGamepadConfig.CloudDeviceConfigId = null;
                        GamepadConfigStorageService.Create(bestGamepadConfig);
                    }
                }

                // Import macros
                if (configExport.MacroList != null)
                {
                    // Macros keep their exported Ids; a macro whose Id already exists is skipped
                    // together with all of its actions.
                    foreach (var macro in configExport.MacroList)
                    {
                        if (!MacroStorageService.Exists(item => item.Id == macro.Id))
                        {
                            MacroStorageService.Create(Mapper.Map<MacroModel, Macro>(macro));
                            // Actions are inserted one by one, each only if its Id is not yet
                            // stored.
                            foreach (var macroAction in macro.MacroActionCollection)
                            {
                                if (!MacroActionStorageService.Exists(item => item.Id == macroAction.Id))
                                {
                                    var entity = Mapper.Map<MacroActionModel, MacroAction>(macroAction);
                                    MacroActionStorageService.Create(entity);
                                }
                            }
                        }
                    }
                }

                // A single upload message follows all inserts.
                Messenger.Send(new UploadConfigMessage());
            }
            catch (Exception) { }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Export config file (.cfg format, BSON serialization, includes config info + custom gamepad config + macros + macro actions)
        /// </summary>
        [RelayCommand]
        private async Task ExportConfigAsync()
        {
            // Without a current profile there is nothing to export.
            if (CurrentConfig == null) { return; }

            // The suggested file name is the profile name followed by the local time in
            // yyyyMMdd_HHmmss form.
            var saveFileDialog = new SaveFileDialog()
            {
                FileName = $"{CurrentConfig.ConfigName}_{DateTime.Now:yyyyMMdd_HHmmss}",
                DefaultExt = "cfg",
                Filter = "Configuration files (*.cfg)|*.cfg"
            };

            if (saveFileDialog.ShowDialog() != true) { return; }

            using var memoryStream = new MemoryStream();
            // The BSON writer fills memoryStream; both are disposed when the method returns.
            using var ms = new BsonDataWriter(memoryStream);
            var jsonSerializer = new JsonSerializer();

            // The profile is read fresh from storage by Id, so the file carries the stored entity
            // rather than the in-memory model.
            var config = ConfigStorageService.Get(CurrentConfig.Id);
            // Every gamepad config of the profile is written, although import keeps only the
            // newest.
            var gamepadConfigList = GamepadConfigStorageService.FindList(item => item.ConfigId == config.Id);

            var macroModelList = new List<MacroModel>();
            // Macros are fetched by profile Id, and each one gets its actions by macro Id in
            // MacroActionCollection, giving the nested shape that import iterates.
            var macroList = MacroStorageService.GetList(CurrentConfig.Id);
            foreach (var entity in macroList)
            {
                var macro = Mapper.Map<Macro, MacroModel>(entity);
                var macroActionList = MacroActionStorageService.GetList(entity.Id);
                var macroActionModelList = Mapper.Map<List<MacroAction>, List<MacroActionModel>>(macroActionList);

                macro.MacroActionCollection = new ObservableCollection<MacroActionModel>();
                macro.MacroActionCollection.AddRange(macroActionModelList);
                macroModelList.Add(macro);
            }

            // DeviceType 0 is the value import requires before it accepts a file.
            jsonSerializer.Serialize(ms,
                new ConfigExportModel<Config, GamepadConfig>()
                {
                    DeviceType = 0,
                    Config = config,
                    DeviceConfigs = gamepadConfigList,
                    MacroList = macroModelList
                });

            // The writer is flushed before the buffer is copied, so no serialized bytes stay held
            // inside the writer.
            await ms.FlushAsync();

            byte[] bytesInStream = memoryStream.ToArray();
            // WriteAllBytes replaces any existing file at the chosen path.
            File.WriteAllBytes(saveFileDialog.FileName, bytesInStream);
        }

        [RelayCommand]
        private async Task ResetConfigAsync()
        {
            try
            {
                if (CurrentConfig == null) { return; }

                var result = await ModalService.ConfirmAsync(LanguageService.L("L.Notice"), LanguageService.L("L.Config.Reset.Confirm.Content"),
                    LanguageService.L("L.Confirm"), LanguageService.L("L.Cancel"));

                // Only an explicit Yes resets; the upload is sent only after the reset completes
                // without throwing.
                if (result.Result != ButtonResult.Yes) { return; }
                await ResetCurrentConfigAsync();
                Messenger.Send(new UploadConfigMessage());

            }
            catch (Exception) { }
        }

        [RelayCommand]
        private async Task RemoveConfigAsync()
        {
            try
            {
                if (CurrentConfig == null) { return; }

                // The last remaining profile cannot be removed; the user gets a notice instead.
                if (ConfigCollection.Count == 1)
                {
                    await ModalService.InfoAsync(LanguageService.L("L.Notice"), LanguageService.L("L.Config.KeepOne"));
                    return;
                }
                var result = await ModalService.ConfirmAsync(LanguageService.L("L.Notice"),
                LanguageService.L("L.Config.Remove.Confirm"),
                    LanguageService.L("L.Confirm"), LanguageService.L("L.Cancel"));

                if (result.Result != ButtonResult.Yes) { return; }


                // The Id is captured before the remove call, so the message names the removed
                // profile whatever CurrentConfig becomes afterwards.
                var configIdToRemove = CurrentConfig.Id;
                // The Ids returned here are the removed gamepad configs, passed on in the message
                // for any receiver.
                var deviceConfigIdList = await RemoveCurrentConfigAsync(); // Ids of the removed gamepad configs

                // Notify that the config was removed
                Messenger.Send(new RemoveConfigMessage(configIdToRemove)
                {
                    DeviceConfigIdList = deviceConfigIdList
                });
            }
            catch (Exception) { }
        }

        private async Task LoadConfigs()
        {
            // Only Custom profiles for the connected device's model are loaded, oldest first, so
            // First() later means the earliest created.
            var configStorages = ConfigStorageService.GetConfigs(Storage.Contracts.Configs.ConfigKind.Custom, Device.DeviceMode)
                .OrderBy(item => item.CreationTime).ToList();

            // The list is cleared before refilling so repeated loads do not duplicate entries.
            ConfigCollection.Clear();

            // If no configs, create default config
            if (configStorages.Count == 0)
            {
                // The first profile is created with IsDefault and IsSelected both true, so later
                // loads select it and CleanupPendingConfig can fall back to it.
                var config = new Storage.Domain.Configs.Config
                {
                    Id = Guid.NewGuid(),
                    ConfigName = LanguageService.L("L.Config.Default"),
                    IsDefault = true,
                    IsSelected = true,
                    ConfigKind = Storage.Contracts.Configs.ConfigKind.Custom,
                    DeviceModel = Device.DeviceMode,
                    CreationTime = DateTime.Now,
                    LastModificationTime = DateTime.Now,
                };
                ConfigStorageService.Create(config);
                ConfigCollection.Add(Mapper.Map<Storage.Domain.Configs.Config, ConfigModel>(config));
                // With one entry this selects the new default, after which hardware data
                // initializes it, the first-time flag is set and an upload is sent.
                CurrentConfig = ConfigCollection.FirstOrDefault();

                // First time initialize default config from hardware data on startup
                await InitializeConfigFromHardwareAsync();

                // Mark first-time initialization
                _isFirstTimeInitialization = true;

                // Upload default config
                Messenger.Send(new UploadConfigMessage());
            }
            else
            {
                ConfigCollection.AddRange(Mapper.Map<List<Storage.Domain.Configs.Config>, List<ConfigModel>>(configStorages));
                // If several profiles are flagged selected, the oldest of them wins because of the
                // creation-time ordering.
                CurrentConfig = ConfigCollection.FirstOrDefault(item => item.IsSelected);

                // Compatible with legacy data: no config selected, auto-select first config
                if (CurrentConfig == null && ConfigCollection.Count > 0)
                {
                    // When no profile is flagged, the oldest one is selected and the flag is
                    // persisted so the next load finds it directly.
                    CurrentConfig = ConfigCollection.First();
                    CurrentConfig.IsSelected = true;
                    ConfigStorageService.Update(Mapper.Map<ConfigModel, Config>(CurrentConfig));
                }
            }
        }
    }
}
