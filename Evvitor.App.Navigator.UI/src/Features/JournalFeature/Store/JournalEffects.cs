/*
 * Loads attachment links for a list of relations and feeds them into the journal store. The effect
 * clears the stored links, then asks the journal service for one chunk of relations at a time.
 * Each call uses the tenant and company taken from global state. After each chunk it dispatches
 * everything gathered so far, so the links fill in step by step.
 */
using Fluxor;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Store;

public class JournalEffects
{
    private readonly IState<GlobalState> _globalState;
    private readonly IJournalService _journalService;
    private const int BATCH_SIZE = 1000;

    public JournalEffects(
        IState<GlobalState> globalState,
        IJournalService journalService)
    {
        _globalState = globalState;
        _journalService = journalService;
    }

    [EffectMethod]
    public async Task OnGetRelationsAttachmentsAction(
        GetRelationsAttachmentsAction action,
        IDispatcher dispatcher)
    {
        // Limpiar estado primero para asegurar datos frescos
        dispatcher.Dispatch(new SetRelationsAttachmentsAction(Enumerable.Empty<Models.LinksElement>()));

        // After the clear above, null or empty input leaves the stored links empty and never calls
        // the service.
        if (action.Relations == null || action.Relations.Count == 0)
        {
            return;
        }

        var linksElements = new List<Models.LinksElement>();

        // Procesar en batches
        foreach (var batch in action.Relations.Chunk(BATCH_SIZE))
        {
            // Tenant and company are read again on every chunk, and the chunk size is also passed
            // as the last argument.
            var result = await _journalService.GetRelationAttachmentsAsync(
                _globalState.Value.TenantId,
                _globalState.Value.CurrentCompany.CompanyShortName,
                batch,
                BATCH_SIZE);

            if (result == null)
            {
                // A null reply still gives one entry per relation in the chunk, with no links, so
                // every requested container and version shows up in the state.
                linksElements.AddRange(batch.Select(x => new Models.LinksElement()
                {
                    ContainerId = x.ContainerId,
                    VersionId = x.VersionId,
                    Links = Enumerable.Empty<Evvitor.App.Navigator.Models.Link>()
                }));
            }
            else
            {
                linksElements.AddRange(result);
            }

            // For 2,500 relations the chunks are 1,000, 1,000 and 500, which gives three service
            // calls and three dispatches of the growing list.
            dispatcher.Dispatch(new SetRelationsAttachmentsAction(linksElements));
        }
    }
}
