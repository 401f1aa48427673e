/*
 * Base for stored entities: an Id, a creation time set to local now on construction, a
 * modification time, and a soft-delete flag with its time, all raising change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Alnoto.Shared.Models.Core;

public abstract partial class ObservableEntity : ObservableObject
{
    [ObservableProperty]
    private Guid _id;
    [ObservableProperty]
    private DateTime _creationTime = DateTime.Now;
    [ObservableProperty]
    private DateTime? _lastModificationTime;
    [ObservableProperty]
    private bool _isDeleted;
    [ObservableProperty]
    private DateTime? _deletionTime;
}
