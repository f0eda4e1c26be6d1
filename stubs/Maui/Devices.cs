// Stands in for .NET MAUI Essentials (Microsoft.Maui.Devices), which can't run here: its portable
// build throws NotImplementedInReferenceAssemblyException on every call. Only the members the
// numbered folders call; this machine is none of MAUI's platforms, so DeviceInfo.Platform is Unknown.
namespace Microsoft.Maui.Devices;

public readonly struct DevicePlatform : IEquatable<DevicePlatform>
{
    private readonly string _name;

    private DevicePlatform(string name) => _name = name;

    public static DevicePlatform Android { get; } = new("Android");
    public static DevicePlatform iOS { get; } = new("iOS");
    public static DevicePlatform macOS { get; } = new("macOS");
    public static DevicePlatform WinUI { get; } = new("WinUI");
    public static DevicePlatform Unknown { get; } = new("Unknown");

    public bool Equals(DevicePlatform other) => string.Equals(_name, other._name, StringComparison.Ordinal);
    public override bool Equals(object? obj) => obj is DevicePlatform other && Equals(other);
    public override int GetHashCode() => _name?.GetHashCode(StringComparison.Ordinal) ?? 0;

    public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
    public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
}

public static class DeviceInfo
{
    public static DevicePlatform Platform => DevicePlatform.Unknown;
}
