/*
 * Tags a widget class with its editor component type, the resource key of the editor title and the
 * operation modes the editor serves.
 */
using System;
using Evvitor.App.Navigator.Models.Widgets;

namespace Evvitor.App.Navigator.UI.Shared;

[AttributeUsage(AttributeTargets.Class)]
public class WidgetEditorAttribute : Attribute
{
    public WidgetEditorAttribute(Type editor, string editorTitleResource, params OperationMode[] modes)
    {
        ArgumentNullException.ThrowIfNull(editor, nameof(editor));
        ArgumentNullException.ThrowIfNull(editorTitleResource, nameof(editorTitleResource));
        // Only null is rejected; calling without any modes passes an empty array.
        ArgumentNullException.ThrowIfNull(modes, nameof(modes));
        EditorType = editor;
        EditorTitleResourceKey = editorTitleResource;
        Modes = modes;
    }

    public string EditorTitleResourceKey { get; }

    public Type EditorType { get; }

    public OperationMode[] Modes { get; }
}
