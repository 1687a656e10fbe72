/// <summary>
/// Three failure kinds for a device ID request: unknown, network, invalid response.
/// </summary>
public enum YandexAppMetricaRequestDeviceIDError
{
    UNKNOWN,
    NETWORK,
    INVALID_RESPONSE
}
