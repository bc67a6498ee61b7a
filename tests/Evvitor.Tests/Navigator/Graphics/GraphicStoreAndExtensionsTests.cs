/*
 * Checks the Brotli decoding extension against text compressed inside the test. It also calls the
 * graphic cache reducers directly as pure functions on GraphicState: an entry is added by element
 * id, only the first entry for an id is kept, and both clear actions empty the cache.
 */
using System.IO.Compression;
using System.Text;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Store;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Store.Actions;

namespace Evvitor.Tests.Navigator.Graphics;

/// <summary>
/// GraphicExtensions' decoding of the compressed layouts and the graphic element cache's reducers.
/// </summary>
public class GraphicStoreAndExtensionsTests
{
    [Fact]
    public void DecompressBrotliString_DecodesBase64BrotliText_AndGivesEmptyForTextThatIsNotBase64()
    {
        // The non-ASCII characters check that the decoded bytes are read back as UTF-8.
        const string layouts = "[{\"Key\":\"flow_horizontal\",\"Value\":{\"Elements\":[]}}] – äöü";
        using var compressed = new MemoryStream();
        // The BrotliStream is disposed before the buffer is read, so its final block is written.
        using (var brotli = new BrotliStream(compressed, CompressionLevel.Optimal))
        {
            brotli.Write(Encoding.UTF8.GetBytes(layouts));
        }

        Assert.Equal(layouts, Convert.ToBase64String(compressed.ToArray()).DecompressBrotliString());
        // Text that is not Base64 gives an empty string rather than an exception.
        Assert.Equal(string.Empty, "not base64!".DecompressBrotliString());
    }

    [Fact]
    public void Reducers_CacheByElementId_KeepTheFirstOfAnId_AndClear()
    {
        var id = Guid.NewGuid();
        var first = new GraphicElement { VersionId = id, Name = "first" };

        var state = GraphicReducers.OnAddGraphicElementToCacheAction(new GraphicState(), new AddGraphicElementToCacheAction(first));
        // This entry has the same id with another name; the cache must keep "first".
        state = GraphicReducers.OnAddGraphicElementToCacheAction(state, new AddGraphicElementToCacheAction(first with { Name = "second" }));
        // Without a version the container id is the element id.
        var containerOnly = new GraphicElement { ContainerId = Guid.NewGuid() };
        state = GraphicReducers.OnAddGraphicElementToCacheAction(state, new AddGraphicElementToCacheAction(containerOnly));

        Assert.Equal("first", state.CachedElements[id].Name);
        Assert.Same(containerOnly, state.CachedElements[containerOnly.ContainerId]);
        Assert.Empty(GraphicReducers.OnClearGraphicCacheAction(state, new ClearGraphicCacheAction()).CachedElements);
        // The global ClearAllStatesAction resets this feature's state too.
        Assert.Empty(GraphicReducers.ResetState(state, new ClearAllStatesAction()).CachedElements);
    }
}
