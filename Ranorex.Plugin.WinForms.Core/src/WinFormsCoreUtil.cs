namespace Ranorex.Plugin
{
  using Ranorex.Plugin.WinForms.Core;
  using System;
  using System.Threading.Tasks;
  using System.Collections.Generic;
  using Ranorex.Core.Contracts;

  internal static class WinFormsCoreUtil
  {
    /// <summary>
    /// Swallows every failure, including timeout, error result or reconstruction problem, and
    /// returns default(T).
    /// </summary>
    internal static T GetTaskResultOrDefault<T>(Task<Res<WinFormsResultInfo<T>, WinFormsError>> task,
                                                TimeSpan? timeout = null)
    {
      try
      {
        return GetTaskResultOrThrow<T>(task, timeout);
      }
      catch (Exception)
      {
        return default;
      }
    }

    internal static T GetTaskResultOrThrow<T>(Task<Res<WinFormsResultInfo<T>, WinFormsError>> task,
                                              TimeSpan? timeout = null)
    {
      ThrowIfBadTaskResult(task, timeout);
      // Reading Ok here relies on the error case having thrown inside ThrowIfBadTaskResult.
      return ReconstructValueIfNeeded(task.Result.Ok.Value);
    }

    internal static Task<Res<WinFormsResultInfo<T>, WinFormsError>> ThrowIfBadTaskResult<T>(Task<Res<WinFormsResultInfo<T>, WinFormsError>> task,
                                                                                            TimeSpan? timeout = null)
    {
      // With no timeout there is no wait here; reading Result later blocks until the task
      // completes.
      if (timeout != null)
      {
        if (!task.Wait(timeout.Value))
        {
          throw new TimeoutException();
        }
      }

      // A cancelled or faulted task is reported as the generic Unknown error, not as its inner
      // exception.
      if (task.IsCanceled || task.IsFaulted)
      {
        throw WinFormsError.Unknown;
      }

      if (task.Result.IsErr)
      {
        // Check on the error value is expected to throw; the returned task is passed on only for
        // success.
        task.Result.Err.Value.Check();
      }

      return task;
    }

    /// <summary>
    /// Reconstructs a .NET type from a serialized Dictionary when the value did not arrive
    /// as the expected type.
    /// Returns the original value unmodified if no reconstruction is needed.
    /// </summary>
    static T ReconstructValueIfNeeded<T>(WinFormsResultInfo<T> resultInfo)
    {
      var value = resultInfo.Value;

      // No reconstruction needed for null values or missing type names
      if (value == null || string.IsNullOrEmpty(resultInfo.Type))
      {
        return value;
      }

      // Types match — no reconstruction needed
      if (value.GetType().FullName == resultInfo.Type)
      {
        return value;
      }

      // Value came over as an IDictionary and the expected type name doesn't match the dictionary type
      if (value is IDictionary<object, object> dictionary)
      {
        // Try to load the expected type dynamically
        var targetType = ResolveType(resultInfo.Type);
        if (targetType != null)
        {
          try
          {
            // If the rebuilt object cannot be cast to T, the exception is caught and the
            // dictionary is returned unchanged.
            return (T)ReconstructFromDictionary(dictionary, targetType);
          }
          catch
          {
            // Reconstruction failed — return as-is
          }
        }
      }

      return value;
    }

    /// <summary>
    /// Attempts to resolve a .NET type by its full name, searching all loaded assemblies.
    /// </summary>
    static Type ResolveType(string typeName)
    {
      // Try Type.GetType (searches mscorlib + current assembly)
      var type = Type.GetType(typeName);
      if (type != null)
      {
        return type;
      }

      // Search all loaded assemblies in the current AppDomain
      foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        type = assembly.GetType(typeName, throwOnError: false);
        if (type != null)
        {
          return type;
        }
      }

      return null;
    }

    /// <summary>
    /// Creates an instance of the specified type and populates its public writable properties
    /// from the dictionary entries. Nested dictionaries are reconstructed recursively.
    /// </summary>
    static object ReconstructFromDictionary(IDictionary<object, object> dict, Type targetType)
    {
      // Requires a public parameterless constructor; otherwise this throws, and the caller falls
      // back to the raw value.
      var instance = Activator.CreateInstance(targetType);

      foreach (var entry in dict)
      {
        var propName = entry.Key?.ToString();
        // Null keys and null values are skipped, so those properties keep their constructor
        // defaults.
        if (propName == null || entry.Value == null)
        {
          continue;
        }

        var prop = targetType.GetProperty(propName,
            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
        if (prop == null || !prop.CanWrite)
        {
          continue;
        }

        try
        {
          object convertedValue;

          if (entry.Value is IDictionary<object, object> nestedDict)
          {
            // Nested object — recursively reconstruct
            convertedValue = ReconstructFromDictionary(nestedDict, prop.PropertyType);
          }
          else if (prop.PropertyType.IsEnum)
          {
            // Enums are handled apart from the rest, because Convert.ChangeType cannot target an
            // enum; ToObject accepts the underlying integral value.
            convertedValue = Enum.ToObject(prop.PropertyType, entry.Value);
          }
          else
          {
            convertedValue = Convert.ChangeType(entry.Value, prop.PropertyType);
          }

          // A property that fails to convert or set is skipped alone; the other properties are
          // still filled.
          prop.SetValue(instance, convertedValue);
        }
        catch
        {
          // Skip properties that can't be set
        }
      }

      return instance;
    }
  }
}
