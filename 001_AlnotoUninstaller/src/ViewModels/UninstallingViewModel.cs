/*
 * Runs the uninstall as soon as the wizard navigates to this step. It stops the running app and
 * drops its per-user uninstall registry entry. It then clears the folder this assembly runs from
 * and removes the desktop and Start menu shortcuts, and unless KeepProfile is set it also clears
 * the profile folder under local application data. DeleteFiles reports each entry through the
 * bound Progress property, and DeleteDirectories clears what remains. Each step swallows its own
 * failures, and FinishedView is shown only if nothing escapes to the outer catch.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Alnoto.Core.Helpers;
using Alnoto.Uninstaller.Helpers;
using Microsoft.Win32;
using Prism.Navigation.Regions;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Alnoto.Uninstaller.ViewModels
{
    public partial class UninstallingViewModel : ObservableRecipient, INavigationAware
    {
        private protected readonly IRegionManager RegionManager;

        /// <summary>
        /// Generated into a Progress property that raises change notification, so a bound progress
        /// bar follows DeleteFiles.
        /// </summary>
        [ObservableProperty]
        private double _progress;

        private const string ApplicationName = "Alnoto";

        public UninstallingViewModel(IRegionManager regionManager)
        {
            RegionManager = regionManager;
            IsActive = true;
        }

        /// <summary>
        /// Prism calls this on arrival; being async void, it returns to its caller at the first
        /// await while the deletion carries on.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            try
            {
                ProcessHelper.KillProcess(ApplicationName);
                UnregisterUninstaller(ApplicationName);

                var uninstallerDirectory = GetUninstallerDirectory();
                if (uninstallerDirectory != null)
                {
                    // The entries include subdirectories as well as files, so the progress bar
                    // counts both, and any entry that cannot be deleted here is left for
                    // DeleteDirectories.
                    var files = Directory.GetFileSystemEntries(uninstallerDirectory, "*", SearchOption.AllDirectories);

                    await DeleteFiles(files);
                    DeleteDirectories(uninstallerDirectory);
                }

                var desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                var desktopPath = Path.Combine(desktop, "Mix Driver.lnk");

                if (File.Exists(desktopPath))
                {
                    File.Delete(desktopPath);
                }

                var start = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
                var startPath = Path.Combine(start, "Programs", "Mix Driver");

                if (Directory.Exists(startPath))
                {
                    try
                    {
                        Directory.Delete(startPath, true);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                // When false, every entry under the profile folder goes through the same progress
                // reporting, so the bar runs again from near zero.
                var keepProfile = navigationContext.Parameters.GetValue<bool>("KeepProfile");

                if (keepProfile is false)
                {
                    var storagePath = GetUserDataPath();

                    if (Directory.Exists(storagePath))
                    {
                        var files = Directory.GetFileSystemEntries(storagePath, "*", SearchOption.AllDirectories);

                        await DeleteFiles(files);
                        DeleteDirectories(storagePath);
                    }
                }

                RegionManager.RequestNavigate("MainRegion", nameof(Views.FinishedView));
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Returning false makes Prism create a fresh instance for each navigation instead of
        /// reusing this one, so the uninstall runs again on every visit.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        private static void UnregisterUninstaller(string appName)
        {
            var subKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + appName;
            var view = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;

            // Existence is checked in the registry view that matches the OS bitness; the delete
            // then removes the whole tree, values and subkeys included, and a failure is ignored.
            // Both keys opened for the check are closed when the method returns.
            using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, view);
            using var subKey = baseKey.OpenSubKey(subKeyPath);
            if (subKey != null)
            {
                try
                {
                    Registry.CurrentUser.DeleteSubKeyTree(subKeyPath);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        private async Task DeleteFiles(string[] files)
        {
            var totalFiles = files.Length;

            for (var i = 0; i < files.Length; i++)
            {
                var filePath = files[i];
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception)
                {

                }

                // Calculate progress
                this.Progress = ((i + 1) / (double)totalFiles) * 100;
                // Progress is the share of entries handled, whether deleted or not: with 4
                // entries, the second sets (2 / 4) * 100 = 50. The 50 ms pause frees the UI thread
                // so the bar can redraw, and it makes 200 entries take at least 10 seconds.
                await Task.Delay(TimeSpan.FromSeconds(0.05));
            }
        }

        /// <summary>
        /// Removes files first and then subdirectories bottom-up, recursing before each
        /// non-recursive Directory.Delete, and leaves the directory passed in in place. A
        /// subdirectory that still holds anything throws, which is ignored, and the loop moves on
        /// to the next one.
        /// </summary>
        private static void DeleteDirectories(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
            {
                return;
            }

            var files = Directory.GetFiles(directoryPath);

            foreach (var file in files)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            var directories = Directory.GetDirectories(directoryPath);

            foreach (var subDirectory in directories)
            {
                try
                {
                    DeleteDirectories(subDirectory);
                    Directory.Delete(subDirectory);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        public static string GetUninstallerDirectory()
        {
            // This is the folder of the running uninstall assembly, and its contents are what get
            // cleared.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public static string GetUserDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationName);
        }

    }
}
