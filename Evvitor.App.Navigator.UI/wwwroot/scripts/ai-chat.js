// The AI chat's script: AiChatComponent imports it as a module once, then calls scrollAiChatToBottom by its
// global name after each render, so the message flow keeps its newest message in view.
export function scrollAiChatToBottom(id) {
    const container = document.getElementById(id);
    if (container) {
        container.scrollTop = container.scrollHeight;
    }
}

window.scrollAiChatToBottom = scrollAiChatToBottom;
