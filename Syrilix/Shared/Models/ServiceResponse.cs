/*
 * Wraps a service result with its data, a message and a structured error, and Status reports
 * success whenever Error is null. The AddError overloads set ErrorCode, Message and Error
 * together, while Ok stores the data and clears Error. Both return the same instance so calls can
 * be chained, and Attach copies another response's outcome and plan-limit fields onto this one
 * without touching Data.
 */
using Syrilix.Shared.Messages;

namespace Syrilix.Shared.Models;

/// <summary>
/// Sobre estándar de las respuestas de servicio: datos, mensaje y error estructurado.
/// </summary>
public class ServiceResponse<T> : IServiceResponse
{
    /// <summary>
    /// Leaves Error null, so a response built this way reports Status true until AddError is
    /// called.
    /// </summary>
    public ServiceResponse()
    {
    }

    /// <summary>
    /// Success defaults to false, so this overload records an error unless told otherwise. Its
    /// message falls back to title, and Message falls back to empty; for example (false, null,
    /// "Title") gives Message "Title" and an error with that text.
    /// </summary>
    public ServiceResponse(bool success = false, string? message = null, string? title = null, string? code = null)
    {
        Message = message ?? title ?? string.Empty;
        if (!success)
            Error = new ServiceError { ErrorCode = code, ErrorMessage = message ?? title };
    }

    public T? Data { get; set; }

    public bool Status => Error == null;

    public string Message { get; set; } = string.Empty;

    public ServiceError Error { get; set; }

    public string? ErrorCode { get; set; }

    public string? RequiredPlan { get; set; }

    public int? CurrentLimit { get; set; }

    /// <summary>
    /// Any non-empty RequiredPlan counts as reaching a plan limit, regardless of Error.
    /// </summary>
    public bool IsPlanLimitReached => !string.IsNullOrEmpty(RequiredPlan);

    public ServiceResponse<T> AddError(MessageDef def, params object[] args)
        => AddError(def.Code, Msg.Get(def, args));

    public ServiceResponse<T> AddError(string message) => AddError(null!, message);

    public ServiceResponse<T> AddError(string code, string message)
    {
        ErrorCode = code;
        Message = message;
        Error = new ServiceError { ErrorCode = code, ErrorMessage = message };
        return this;
    }

    public ServiceResponse<T> AddError(Exception ex) => AddError(ex.GetType().Name, ex.Message);

    public ServiceResponse<T> Ok(T data, string? message = null)
    {
        Data = data;
        Error = null!;
        if (message != null)
            Message = message;
        return this;
    }

    /// <summary>Copia el mensaje y el error de otra respuesta.</summary>
    public ServiceResponse<T> Attach<TOther>(ServiceResponse<TOther> other)
    {
        Message = other.Message;
        Error = other.Error;
        ErrorCode = other.ErrorCode;
        RequiredPlan = other.RequiredPlan;
        CurrentLimit = other.CurrentLimit;
        return this;
    }
}

public class ServiceError
{
    public string? ErrorCode { get; set; }

    public string? ErrorMessage { get; set; }
}
