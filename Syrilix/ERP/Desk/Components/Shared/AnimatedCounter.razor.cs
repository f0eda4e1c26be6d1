/*
 * Shows a number in a span that counts up or down from the value on screen toward Value over about
 * DurationMs. AnimateTo sets the target and a fixed step size, then starts a repeating 40 ms
 * timer. Each tick runs UpdateValue, which moves _displayValue one step, re-renders, and disposes
 * the timer once the target is reached.
 */
using System.Timers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syrilix.ERP.Desk.Components.Shared;

public class AnimatedCounter : ComponentBase, IDisposable
{
    [Parameter]
    public double Value { get; set; }

    [Parameter]
    public string Format { get; set; } = "N0";

    [Parameter]
    public string Class { get; set; } = "";

    [Parameter]
    public int DurationMs { get; set; } = 1000;

    private double _displayValue = 0;
    private double _targetValue;
    private System.Timers.Timer? _timer;
    private double _increment;

    // Velocidad fluida: 40ms por frame (25 fps)
    private const int Interval = 40;

    protected override void OnInitialized()
    {
        _displayValue = 0;
        AnimateTo(Value);
    }

    protected override void OnParametersSet()
    {
        // OnInitialized has already set _targetValue to Value, so the first parameter pass does
        // not start the animation again.
        if (Value != _targetValue)
        {
            AnimateTo(Value);
        }
    }

    private void AnimateTo(double newValue)
    {
        _targetValue = newValue;
        
        if (_timer != null)
        {
            _timer.Stop();
            _timer.Dispose();
        }

        // This is measured from the value on screen, not from the old target, so a new Value
        // during an animation carries on from the current number.
        var difference = _targetValue - _displayValue;
        if (Math.Abs(difference) < 0.01)
        {
            _displayValue = _targetValue;
            return;
        }

        // Calcular pasos basados en duración total
        var steps = Math.Max(1, DurationMs / Interval);
        // With the default 1000 ms this gives 25 steps, so going from 0 to 500 adds 20 per tick. A
        // duration under 40 ms divides to 0, and Max turns that into one step.
        _increment = difference / steps;

        _timer = new System.Timers.Timer(Interval);
        // Elapsed runs outside the renderer's context, and InvokeAsync moves UpdateValue onto it
        // before StateHasChanged is called.
        _timer.Elapsed += (s, e) => InvokeAsync(UpdateValue);
        _timer.AutoReset = true;
        _timer.Start();
    }

    private void UpdateValue()
    {
        if (_timer == null) return;

        bool finished = false;
        
        // Verificar si llegamos o pasamos el objetivo
        if ((_increment > 0 && _displayValue >= _targetValue) ||
            (_increment < 0 && _displayValue <= _targetValue))
        {
            _displayValue = _targetValue;
            finished = true;
        }
        else
        {
            _displayValue += _increment;
            
            // Evitar overshoot visual
            if (Math.Abs(_targetValue - _displayValue) < Math.Abs(_increment))
            {
                _displayValue = _targetValue;
                finished = true;
            }
        }

        StateHasChanged();

        if (finished)
        {
            _timer.Stop();
            _timer.Dispose();
            _timer = null;
        }
    }

    public void Dispose()
    {
        _timer?.Dispose();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", Class);
        builder.AddContent(2, _displayValue.ToString(Format));
        builder.CloseElement();
    }
}
