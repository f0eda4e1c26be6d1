// Funciones JS que los componentes y servicios del escritorio invocan por IJSRuntime.
(function () {
    function triggerDownload(url, fileName) {
        const anchor = document.createElement('a');
        anchor.href = url;
        anchor.download = fileName ?? '';
        document.body.appendChild(anchor);
        anchor.click();
        anchor.remove();
    }

    function toBytes(data) {
        if (data instanceof Uint8Array) return data;
        if (typeof data === 'string') {
            const binary = atob(data);
            const bytes = new Uint8Array(binary.length);
            for (let i = 0; i < binary.length; i++) bytes[i] = binary.charCodeAt(i);
            return bytes;
        }
        return new Uint8Array(data ?? []);
    }

    // downloadFileFromStream(fileName, DotNetStreamReference)
    window.downloadFileFromStream = async function (fileName, contentStreamReference) {
        const arrayBuffer = await contentStreamReference.arrayBuffer();
        const url = URL.createObjectURL(new Blob([arrayBuffer]));
        triggerDownload(url, fileName);
        URL.revokeObjectURL(url);
    };

    // fileDownload.downloadFile(byte[] | base64, fileName, contentType)
    window.fileDownload = {
        downloadFile: function (data, fileName, contentType) {
            const blob = new Blob([toBytes(data)], { type: contentType || 'application/octet-stream' });
            const url = URL.createObjectURL(blob);
            triggerDownload(url, fileName);
            URL.revokeObjectURL(url);
        }
    };

    // fetchText(path): el texto de un archivo servido (p. ej. la ayuda en help/*.md)
    window.fetchText = async function (path) {
        const response = await fetch(path, { cache: 'no-cache' });
        if (!response.ok) throw new Error(`HTTP ${response.status}`);
        return await response.text();
    };

    window.uiHelpers = {
        // focusElement(selector, delayMs, selectAll)
        focusElement: function (selector, delayMs, selectAll) {
            setTimeout(function () {
                const element = document.querySelector(selector);
                if (!element) return;
                element.focus();
                if (selectAll && typeof element.select === 'function') element.select();
            }, delayMs || 0);
        },

        // scrollToSelectedRow(tableSelector): mantiene visible la fila marcada con "selected-row"
        scrollToSelectedRow: function (tableSelector) {
            const row = document.querySelector(`${tableSelector} .selected-row`);
            if (row) row.scrollIntoView({ block: 'nearest' });
        },

        // initChartTooltips(containerSelector, labels, values): un título por punto del gráfico con su etiqueta y valor
        initChartTooltips: function (containerSelector, labels, values) {
            const container = document.querySelector(containerSelector);
            if (!container || !labels) return;
            const points = container.querySelectorAll('svg circle, svg rect.mud-chart-bar, svg .mud-chart-serie circle');
            const formatter = new Intl.NumberFormat('es-AR', { maximumFractionDigits: 2 });
            points.forEach(function (point, index) {
                const i = index % labels.length;
                const value = values && values[i] !== undefined ? formatter.format(values[i]) : '';
                let title = point.querySelector('title');
                if (!title) {
                    title = document.createElementNS('http://www.w3.org/2000/svg', 'title');
                    point.appendChild(title);
                }
                title.textContent = value ? `${labels[i]}: ${value}` : `${labels[i]}`;
            });
        }
    };

    // Balanza por Web Serial API, cuando el equipo no expone puertos serie nativos a .NET.
    const weightPattern = /\b\d{1,3}\.\d{2,3}\b/;
    const scale = { port: null, reader: null, reading: false };

    window.SyrilixScale = {
        isWebSerialSupported: function () {
            return 'serial' in navigator;
        },

        requestPort: async function () {
            if (!('serial' in navigator)) return false;
            try {
                scale.port = await navigator.serial.requestPort();
                return true;
            } catch {
                return false;
            }
        },

        // connectAndRead(baudRate, protocol, dotNetRef): lee la trama continua y llama OnWeightReceived(peso, estable)
        connectAndRead: async function (baudRate, protocol, dotNetRef) {
            if (!('serial' in navigator)) return false;
            try {
                if (!scale.port) {
                    const ports = await navigator.serial.getPorts();
                    scale.port = ports[0] ?? await navigator.serial.requestPort();
                }
                await scale.port.open({ baudRate: baudRate || 9600 });
            } catch {
                return false;
            }

            scale.reading = true;
            const decoder = new TextDecoder();
            (async function () {
                let buffer = '';
                while (scale.reading && scale.port && scale.port.readable) {
                    scale.reader = scale.port.readable.getReader();
                    try {
                        while (scale.reading) {
                            const { value, done } = await scale.reader.read();
                            if (done) break;
                            buffer += decoder.decode(value, { stream: true });
                            const lines = buffer.split(/\r?\n|\r/);
                            buffer = lines.pop() ?? '';
                            for (const line of lines) {
                                const match = line.match(weightPattern);
                                if (!match) continue;
                                const weight = parseFloat(match[0]);
                                if (!(weight > 0)) continue;
                                const stable = line.includes('ST') || !line.includes('US');
                                await dotNetRef.invokeMethodAsync('OnWeightReceived', weight, stable);
                            }
                        }
                    } catch {
                        // lectura interrumpida: se reintenta mientras siga conectada
                    } finally {
                        scale.reader.releaseLock();
                        scale.reader = null;
                    }
                }
            })();
            return true;
        },

        disconnect: async function () {
            scale.reading = false;
            try {
                if (scale.reader) await scale.reader.cancel();
                if (scale.port) await scale.port.close();
            } catch {
                // ya cerrado
            }
            scale.port = null;
        }
    };
})();
