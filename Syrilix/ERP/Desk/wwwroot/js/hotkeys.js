// Módulo de atajos de teclado que HotkeyService importa ("./js/hotkeys.js").
const handlers = new Map();

function normalize(modifiers) {
    return (modifiers || '').toLowerCase().split('+').map(m => m.trim()).filter(Boolean).sort().join('+');
}

function idOf(key, modifiers) {
    return `${normalize(modifiers)}|${(key || '').toLowerCase()}`;
}

function onKeyDown(event) {
    const pressed = [];
    if (event.altKey) pressed.push('alt');
    if (event.ctrlKey) pressed.push('ctrl');
    if (event.metaKey) pressed.push('meta');
    if (event.shiftKey) pressed.push('shift');
    const entry = handlers.get(`${pressed.sort().join('+')}|${(event.key || '').toLowerCase()}`);
    if (!entry) return;
    event.preventDefault();
    entry.dotNetRef.invokeMethodAsync('OnHotkeyPressedAsync', entry.hotkeyId);
}

export function registerHotkey(key, modifiers, dotNetRef, hotkeyId) {
    if (handlers.size === 0) document.addEventListener('keydown', onKeyDown);
    handlers.set(idOf(key, modifiers), { dotNetRef, hotkeyId });
}

export function unregisterHotkey(key, modifiers) {
    handlers.delete(idOf(key, modifiers));
    if (handlers.size === 0) document.removeEventListener('keydown', onKeyDown);
}
