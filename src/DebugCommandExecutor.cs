using System;

using UnityEngine;

/// <summary>
/// Commands end with ';', separate arguments with ',', and split type from method with '.' and
/// assembly from type with ':'.
/// </summary>
public class DebugCommandExecutor
{
    private const char  kCommandTerminatorChar      = ';';
    private const char  kCommandArgsSeparatorChar   = ',';
    private const char  kTypesMethodSeparator       = '.';
    private const char  kAssemblyNameSeparator      = ':';
    private const string kValueParseMethodName      = "Parse";
    private const string kStringValueParseMethodName = "Copy";
    private const string kStringTypeName            = "System.String";

    public static bool CommandStringTerminated(string executeString)
    {
        // True only when the last ';' is the final character, so "a;b" is false and "a;" is true.
        // An empty or null string is false.
        return !String.IsNullOrEmpty(executeString) &&  (executeString.Length - 1 == executeString.LastIndexOf(kCommandTerminatorChar));
    }

    public static object Execute(string executeString, out int resultCode)
    {
        object executeResult = null;

        // Execute always returns null and a result code of -1 for any input.
        resultCode = -1;
        
        return executeResult;
    }
}
