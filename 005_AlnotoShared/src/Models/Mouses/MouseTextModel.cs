/*
 * Holds a saved text snippet with title and content, tied by name to a mouse and one of its
 * buttons, with a configuration ID and an in-use flag.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using Alnoto.Shared.Models.Core;

namespace Alnoto.Shared.Models.Mouses
{
	public partial class MouseTextModel : ObservableEntity
	{
		[ObservableProperty] private Guid _configId;

		[ObservableProperty] private string _title;

		[ObservableProperty] private string _content;

		[ObservableProperty] private bool _isUsing;

		[ObservableProperty] private string _mouseName;

		[ObservableProperty] private string _mouseButton;
	}
}
