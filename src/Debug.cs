/*
 * Wraps Unity's console logging so each message gets a UTC time stamp and a "[module:function]"
 * tag for the caller, read from the current stack trace. The static methods mirror
 * UnityEngine.Debug's names and pass through to the instance on the Singleton, so classes in the
 * global namespace that call Debug.Log reach this class before UnityEngine.Debug. The three flags,
 * set through their properties, choose which parts prepareMessage builds, and every log level
 * shares that one formatter. LogException, the draw helpers and the break and console members pass
 * straight through to Unity with no prefix.
 */
using UnityEngine;
using System.Diagnostics;
using System;
using Object = UnityEngine.Object;

public class Debug : Singleton<Debug> {
	// Singleton class implementation
	protected Debug () {}
	
	// class parameters
	private bool showTimeStamp = true;
	private bool showModuleName = true;
	private bool showFunctionName = true;
	/// <summary>
	/// Separator arrays for string.Split: a frame line is cut at "(" to drop the argument list,
	/// then at ":" to split module from function.
	/// </summary>
	private static string[] STACK_PARSE_HELPER1 = new string[1]{":"};
	private static string[] STACK_PARSE_HELPER2 = new string[1]{"("};

	public bool isTimeStampShown
	{
		set {showTimeStamp = value;}
		get {return showTimeStamp;}
	}
	public bool isModuleNameShown
	{
		set {showModuleName = value;}
		get {return showModuleName;}
	}
	public bool isFunctionNameShown
	{
		set {showFunctionName = value;}
		get {return showFunctionName;}
	}
	
	/// <summary>
	/// Builds "time [module:function] message", for example "12:03:04 [GameManager:SaveData]
	/// saved". With the module hidden the tag becomes "[:SaveData]"; with both names hidden there
	/// are no brackets and the text starts with the space before the object.
	/// </summary>
	private string prepareMessage (object obj)
	{
		string outputMessage = string.Empty;
		
		if (showTimeStamp)
		{
			// The time stamp is UTC, not device local time, and carries its own trailing space.
			outputMessage += System.DateTime.UtcNow.ToString("HH:mm:ss ");
		}
		
		if (showFunctionName || showModuleName)
		{
			// The stack trace is taken only when a name is needed, so turning both name flags off
			// skips this work on every log call.
			string formattedStackTrace = StackTraceUtility.ExtractStackTrace();
			string[] lines = formattedStackTrace.Split(new string[] {"\r\n",
				"\n"}, StringSplitOptions.None);
			// The caller is the first frame outside this class, whether it came through Log or
			// called print...ToConsole itself.
			int frame = Array.FindIndex(lines, line => !line.StartsWith("Debug:"));
			
			string functionName = string.Empty;
			string moduleName = string.Empty;
			
			// the stack trace line comes in one of two formats
			if (lines[frame][0] == '<')
			{
				// get the function
				int endIndex = lines[frame].IndexOf(">");
				// In the angle-bracket form, the function name is the text between the leading '<'
				// and the first '>'; without a '>' the name stays empty.
				if (endIndex > 0)
				{
					functionName = lines[frame].Substring(1, endIndex - 1);
				}
				
				// get the module name
				int fromIndex = lines[frame].LastIndexOf("\\") + 1;
				// The module is the text after the last backslash up to the last dot, such as
				// "Foo" from a line ending "\Foo.cs"; if there is no backslash, fromIndex is 0 and
				// the module stays empty.
				int toIndex = lines[frame].LastIndexOf(".");
				if (fromIndex > 0 && toIndex > 0)
				{
					moduleName = lines[frame].Substring(fromIndex, toIndex - fromIndex);
				}
				
			}
			else
			{
				// get the module and function name
				string[] moduleSplit = lines[frame].Split(STACK_PARSE_HELPER2, StringSplitOptions.None);
				// For a frame such as "GameManager:SaveData()", cutting at "(" leaves
				// "GameManager:SaveData", and cutting that at ":" gives module "GameManager" and
				// function "SaveData".
				string[] functionSplit = moduleSplit[0].Split(STACK_PARSE_HELPER1, StringSplitOptions.None);
				
				moduleName = functionSplit[0];
				functionName = functionSplit[1];
			}
			
			// add module and function names
			outputMessage += "[";
			// Each name is added only if its own flag is on, but the brackets are written whenever
			// either flag is on.
			if (showModuleName) {outputMessage += moduleName;}
			if (showFunctionName) {outputMessage += ":" + functionName;}
			outputMessage += "]";
		}
		
		// add the object message
		outputMessage += " " + obj;
		
		// output modified message
		return outputMessage;
	}
    
	/// <summary>
	/// The print methods differ only in which Unity log level receives the same formatted text.
	/// </summary>
	public void printToConsole (object obj)
	{
		string outputMessage = prepareMessage(obj);
		UnityEngine.Debug.Log(outputMessage);
	}

	public void printWarningToConsole (object obj)
	{
		string outputMessage = prepareMessage(obj);
		UnityEngine.Debug.LogWarning(outputMessage);
	}

	public void printErrorToConsole (object obj)
	{
		string outputMessage = prepareMessage(obj);
		UnityEngine.Debug.LogError(outputMessage);
	}

	/// <summary>
	/// The static entry points go through Instance, so the first log call creates the singleton
	/// that holds the flags.
	/// </summary>
	public static void Log(object obj)
	{
		Instance.printToConsole(obj);
	}

	public static void LogError(object obj)
	{
		Instance.printErrorToConsole(obj);
	}

	public static void LogWarning(object obj)
	{
		Instance.printWarningToConsole(obj);
	}

	/// <summary>
	/// Exceptions go straight to Unity with no time stamp or caller tag.
	/// </summary>
	public static void LogException(Exception exception)
	{
		UnityEngine.Debug.LogException(exception);
	}

	public static bool developerConsoleVisible
	{
		get
		{
			return UnityEngine.Debug.developerConsoleVisible;
		}
		set
		{
			UnityEngine.Debug.developerConsoleVisible = value;
		}
	}

	public static bool isDebugBuild
	{
		get
		{
			return UnityEngine.Debug.isDebugBuild;
		}
	}

	/// <summary>
	/// A null colour falls back to white, so callers can pass null instead of building a Color.
	/// </summary>
	public static void DrawLine(Vector3 start, Vector3 end, Color? color, float duration, bool depthTest)
	{
		Color c = color ?? Color.white;
		UnityEngine.Debug.DrawLine(start, end, c, duration, depthTest);
	}

	public static void DrawRay(Vector3 start, Vector3 dir, Color? color, float duration, bool depthTest)
	{
		Color c = color ?? Color.white;
		UnityEngine.Debug.DrawRay(start, dir, c, duration, depthTest);
	}

	public static void Break()
	{
		UnityEngine.Debug.Break();
	}

	public static void DebugBreak()
	{
		UnityEngine.Debug.DebugBreak();
	}

	public static void ClearDeveloperConsole()
	{
		UnityEngine.Debug.ClearDeveloperConsole();
	}
}
