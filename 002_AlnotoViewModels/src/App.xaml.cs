/*
 * Starts the program: registers the storage, cloud API and shared services and the device
 * managers that the view models take, the home, gamepad profile, gamepad settings, mouse settings
 * and profile sync screens for navigation and the modal, sign-in, rename and gyro calibration
 * dialogs, loads the language, starts SyncService (so it hears the profile screens' messages) and
 * shows the shell, which opens on the home screen.
 */
using System.Windows;
using Alnoto.HttpApi;
using Alnoto.HttpApi.Contracts.Configs;
using Alnoto.HttpApi.Contracts.Profiles;
using Alnoto.HttpApi.Contracts.Updates;
using Alnoto.HttpApi.Services.Configs;
using Alnoto.HttpApi.Services.Profiles;
using Alnoto.HttpApi.Services.Updates;
using Alnoto.Infrastructure.Manager;
using Alnoto.Services;
using Alnoto.Shared.Mappers;
using Alnoto.Shared.Services;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Contracts.Macros;
using Alnoto.Storage.Contracts.Mouses;
using Alnoto.Storage.Helpers;
using Alnoto.Storage.Services.Configs;
using Alnoto.Storage.Services.Macros;
using Alnoto.Storage.Services.Mouses;
using Alnoto.ViewModels;
using Alnoto.ViewModels.Configs;
using Alnoto.ViewModels.Dialogs;
using Alnoto.ViewModels.Gamepads;
using Alnoto.ViewModels.Mouses;
using Alnoto.ViewModels.Profiles;
using Alnoto.Views;
using Alnoto.Views.Configs;
using Alnoto.Views.Dialogs;
using Alnoto.Views.Gamepads;
using Alnoto.Views.Mouses;
using Alnoto.Views.Profiles;
using AutoMapper;
using LiteDB;
using Prism;
using Prism.Dialogs;
using Prism.Ioc;
using RestSharp;

namespace Alnoto;

public partial class App : PrismApplication
{
    /// <summary>
    /// Fixed language passed to LoadLanguage in CreateShell; no other language is loaded at start.
    /// </summary>
    public const string LanguageCode = "en-US";

    /// <summary>
    /// Prism calls this before CreateShell, so everything CreateShell resolves is registered here
    /// first.
    /// </summary>
    protected override void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // A single database object: every resolve of ILiteDatabase returns this same instance,
        // opened once at registration.
        containerRegistry.RegisterInstance<ILiteDatabase>(DatabaseHelper.GetDatabase());
        // Storage services are singletons, so view models and SyncService share one instance of
        // each.
        containerRegistry.RegisterSingleton<IConfigStorageService, ConfigStorageService>();
        containerRegistry.RegisterSingleton<IGameStorageService, GameStorageService>();
        containerRegistry.RegisterSingleton<IGamepadConfigStorageService, GamepadConfigStorageService>();
        containerRegistry.RegisterSingleton<IKeyboardConfigStorageService, KeyboardConfigStorageService>();
        containerRegistry.RegisterSingleton<IMouseConfigStorageService, MouseConfigStorageService>();
        containerRegistry.RegisterSingleton<IMacroStorageService, MacroStorageService>();
        containerRegistry.RegisterSingleton<IMacroActionStorageService, MacroActionStorageService>();
        containerRegistry.RegisterSingleton<IMouseFuncStorageService, MouseFuncStorageService>();
        containerRegistry.RegisterSingleton<IMouseTextStorageService, MouseTextStorageService>();

        // One client for the four services, so the token AddToken sets rides on all of them.
        containerRegistry.RegisterInstance<IRestClient>(ApiSettings.CreateClient());
        containerRegistry.RegisterSingleton<IConfigApiService, ConfigApiService>();
        containerRegistry.RegisterSingleton<IProfileApiService, ProfileApiService>();
        containerRegistry.RegisterSingleton<IClientUpdateApiService, ClientUpdateApiService>();
        containerRegistry.RegisterSingleton<IFirmwareUpdateApiService, FirmwareUpdateApiService>();

        // The mapper is built once from AutoMapperProfile, and every consumer gets that same
        // object.
        containerRegistry.RegisterInstance<IMapper>(new MapperConfiguration(config => config.AddProfile<AutoMapperProfile>()).CreateMapper());
        // Given App's own Resources, so lookups go through the application resource dictionary.
        containerRegistry.RegisterInstance<IResourceService>(new ResourceService(Resources));
        containerRegistry.RegisterSingleton<ILanguageService, LanguageService>();
        containerRegistry.RegisterSingleton<IModalService, ModalService>();
        containerRegistry.RegisterSingleton<IGamepadHardwareLoader, GamepadHardwareLoader>();
        // Registers the existing MouseDeviceManager.Instance, so injected code gets the same
        // object as static callers.
        containerRegistry.RegisterInstance(MouseDeviceManager.Instance);
        // Singleton because SyncService registers with WeakReferenceMessenger, which holds only
        // weak references; the container's single instance keeps it alive to receive messages.
        containerRegistry.RegisterSingleton<SyncService>();
        // One shell view model for the app's lifetime.
        containerRegistry.RegisterSingleton<MainWindowViewModel>();

        // Built by hand with a resolver lambda; Container is read each time the service resolves a
        // dialog, not now.
        var dialogService = new DialogService(type => Container.Resolve(type));
        // Dialogs are registered on this instance; registering it below makes IDialogService
        // resolve to it, with these four dialogs known.
        dialogService.RegisterDialog<ModalView, ModalViewModel>();
        dialogService.RegisterDialog<LoginView, LoginViewModel>();
        dialogService.RegisterDialog<ConfigRenameView, ConfigRenameViewModel>();
        dialogService.RegisterDialog<GamepadCalibrateSensorView, GamepadCalibrateSensorViewModel>();
        containerRegistry.RegisterInstance<IDialogService>(dialogService);

        // Each pair lets a region navigate by the view's type name and attach its view model.
        containerRegistry.RegisterForNavigation<ConfigView, ConfigViewModel>();
        containerRegistry.RegisterForNavigation<GamepadConfigView, GamepadConfigViewModel>();
        containerRegistry.RegisterForNavigation<GamepadSettingView, GamepadSettingViewModel>();
        containerRegistry.RegisterForNavigation<ConfigSyncView, ConfigSyncViewModel>();
        containerRegistry.RegisterForNavigation<MouseSettingView, MouseSettingViewModel>();
    }

    /// <summary>
    /// Resolving MainWindow after SyncService means the listener exists before any screen can send
    /// messages.
    /// </summary>
    protected override Window CreateShell()
    {
        // Loaded before MainWindow is resolved, so the language is in place when the shell and its
        // view model are built.
        Container.Resolve<ILanguageService>().LoadLanguage(LanguageCode);
        // The result is discarded: resolving builds the singleton, whose constructor subscribes it
        // to profile upload and remove messages.
        Container.Resolve<SyncService>();
        return Container.Resolve<MainWindow>();
    }
}
