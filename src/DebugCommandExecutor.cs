using System;
using System.Reflection;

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

    /// <summary>
    /// Runs "Assembly:Namespace.Type.Method,arg,...;" on a static method of that type in the loaded
    /// assembly of that name (the type name ends at the last '.'). Each argument is given to the
    /// parameter type's static Parse(string), or copied as it is for a string, and the first
    /// overload with that many parameters whose arguments all parse is called. Returns the
    /// method's result with code 0; an exception thrown by the method itself reaches the caller.
    /// </summary>
    public static object Execute(string executeString, out int resultCode)
    {
        object executeResult = null;

        // -1 stays for a command that cannot be run: not terminated, malformed, unknown assembly,
        // type or method, no overload with that many parameters, or an argument that does not parse.
        resultCode = -1;
        if (!CommandStringTerminated(executeString))
        {
            return executeResult;
        }

        string[] parts = executeString.Substring(0, executeString.Length - 1).Split(kCommandArgsSeparatorChar);
        int assemblyEnd = parts[0].IndexOf(kAssemblyNameSeparator);
        int methodStart = parts[0].LastIndexOf(kTypesMethodSeparator);
        if (assemblyEnd <= 0 || methodStart <= assemblyEnd + 1 || methodStart == parts[0].Length - 1)
        {
            return executeResult;
        }

        string assemblyName = parts[0].Substring(0, assemblyEnd);
        string typeName = parts[0].Substring(assemblyEnd + 1, methodStart - assemblyEnd - 1);
        string methodName = parts[0].Substring(methodStart + 1);
        Assembly assembly = Array.Find(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == assemblyName);
        Type type = null != assembly ? assembly.GetType(typeName) : null;
        if (null == type)
        {
            return executeResult;
        }

        foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (method.Name != methodName || parameters.Length != parts.Length - 1 || method.ContainsGenericParameters)
            {
                continue;
            }

            object[] args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length && null != args; ++i)
            {
                Type parameterType = parameters[i].ParameterType;
                string parseName = kStringTypeName == parameterType.FullName ? kStringValueParseMethodName : kValueParseMethodName;
                MethodInfo parse = parameterType.GetMethod(parseName, BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string) }, null);
                if (null == parse || parse.ReturnType != parameterType)
                {
                    args = null;
                    break;
                }

                try
                {
                    args[i] = parse.Invoke(null, new object[] { parts[i + 1] });
                }
                catch (TargetInvocationException)
                {
                    // The text is not a valid value of that type.
                    args = null;
                }
            }

            if (null != args)
            {
                executeResult = method.Invoke(null, args);
                resultCode = 0;
                break;
            }
        }

        return executeResult;
    }
}
