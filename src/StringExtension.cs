/*
 * Converts a string to a value type through Convert.ChangeType. TryParse catches any failure,
 * returns false and leaves the default, while Parse lets the exception through.
 */
using System;

public static class StringExtension
{
	public static bool TryParse<T>(this String value, out T newValue, T defaultValue = default(T)) where T : struct, IConvertible
	{
		newValue = defaultValue;
		try
		{
			newValue = (T)Convert.ChangeType(value, typeof(T));
		}
		catch
		{
			return false;
		}
		return true;
	}

	public static T Parse<T>(this String value) where T : struct, IConvertible
	{
		return (T)Convert.ChangeType(value, typeof(T));
	}
}
