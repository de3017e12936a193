function getWidth(id) {
    return document.getElementById(id)?.getBoundingClientRect().width ?? 0;
}

function getHeight(id) {
    return document.getElementById(id)?.getBoundingClientRect().height ?? 0;
}

function getTimeZone() {
    return Intl.DateTimeFormat().resolvedOptions().timeZone;
}

// The server calls clearWatchdog while it runs; when it stops doing so the page reloads.
var watchdog;
function clearWatchdog() {
    clearTimeout(watchdog);
    watchdog = setTimeout(() => location.reload(), 30000);
}

async function downloadFile(name, streamRef) {
    const url = URL.createObjectURL(new Blob([await streamRef.arrayBuffer()]));
    const a = document.createElement('a');
    a.href = url;
    a.download = name;
    a.click();
    URL.revokeObjectURL(url);
}
