/*
 * Declares the managed side of a flat C interface to one native library: static extern imports
 * that managed code calls, and delegate types that native code calls back through function
 * pointers. Native objects cross as IntPtr handles, and each type here with a *_Create import also
 * has a matching *_Delete import. Callbacks are handed over as delegates through AddonBase_Create,
 * the AddonBase_Register* imports, InitProjectSettings, RegisterExceptionHandler and
 * HTTPServer_RegisterRequestHandler. Some callbacks return nothing and take an int id instead; per
 * their comments, the ProjectSettings callbacks answer later through CompleteCallback_String or
 * CompleteCallback_Int with that id. Strings cross as narrow LPStr, wide LPWStr or BStr and
 * booleans mostly as one-byte I1 values, so each attribute has to agree with the native prototype.
 */
using MelroBex.Handlers;
using System;
using System.Runtime.InteropServices;

namespace MelroBex
{
    /// <summary>
    /// Holds the P/Invoke signatures and callback delegate types for the native helper library;
    /// every string and boolean attribute here has to match the native declarations exactly.
    /// </summary>
    internal class SolveriaCommon
    {
        /// <summary>
        /// Every DllImport in this class names the library through this constant, so renaming the
        /// native binary means changing only this value; the runtime adds the platform's file
        /// extension when it probes for the library.
        /// </summary>
        internal const string KDLLImportName = "SolveRia_Common_Calralia";

        // AddonBase
        [DllImport(KDLLImportName)] internal static extern IntPtr AddonBase_Create( [MarshalAs(UnmanagedType.I1)] bool aExecuteRequestsInMainThread, [MarshalAs( UnmanagedType.I1 )] bool aProcessDownloadInMainThread, int aPeriodicCheckIntervalS, BTVersion aVersion, AddonBaseCB_ProcessCompleted aProcessCompleted, AddonBaseCB_GetCredentialsForRealm aGetCredentialsForRealm, AddonBaseCB_ProcessFilesOfDirectory aProcessFilesOfDirectory, AddonBaseCB_HandleCustomUserMessage aHandleCustomUserMessage, AddonBaseCB_Finished aFinishedCallback, AddonBaseCB_InitProgressWindow aInitProgressWindow, AddonBaseCB_ShowApproval aShowApproval, AddonBaseCB_ShowAlert aShowAlert, AddonBaseCB_ShowWarning aShowWarning, AddonBaseCB_DoEvents aDoEvents, AddonBaseCB_UndoableOperation aOp );
        /// <summary>
        /// Releases the native addon made by AddonBase_Create, after which the handle must not be
        /// passed anywhere. Delegates given to AddonBase_Create and the AddonBase_Register* calls
        /// reach native code only as raw function pointers, which the garbage collector does not
        /// track, so they need to stay referenced at least until this call.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_Delete( IntPtr aAddon );
        /// <summary>
        /// The window handle crosses as a raw pointer and the three LPStr strings are converted to
        /// the platform's narrow encoding, so characters that encoding cannot hold do not survive,
        /// unlike the LPWStr strings elsewhere; aHideOnClose crosses as a one-byte boolean.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_InitAddon( IntPtr aAddon, IntPtr aAddonServerWindow,[MarshalAs(UnmanagedType.LPStr)] string aAddonSoftware, [MarshalAs(UnmanagedType.LPStr)] string aBrand, [MarshalAs(UnmanagedType.LPStr)] string aServerAddress, [MarshalAs(UnmanagedType.I1)] bool aHideOnClose );
        /// <summary>
        /// Defaults of port 24000 and a range of 100 take effect only when the caller leaves the
        /// arguments out.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_InitServer( IntPtr aAddon, int aPort = 24000, int aPortRange = 100 );
        /// <summary>
        /// Commands are addressed by integer id here and by string id in
        /// AddonBase_ExecuteAddonCustomCommand on the next line.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_ExecuteAddonCommand( IntPtr aAddon, int aCommandID );
        /// <summary>
        /// The command id crosses as a wide LPWStr string, so any Unicode text reaches the native
        /// side unchanged.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_ExecuteAddonCustomCommand( IntPtr aAddon, [MarshalAs( UnmanagedType.LPWStr )] string aCommandID );
        /// <summary>
        /// The title is an int rather than text while the alert text is a wide string; compare the
        /// AddonBaseCB_ShowAlert callback type below, where both title and text are strings and
        /// their order is reversed.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_ShowAlert( IntPtr aAddon, int aTitle, [MarshalAs(UnmanagedType.LPWStr)] string aText );
        /// <summary>
        /// Managed-to-native counterpart of the AddonBaseCB_ShowWarning callback type below, taking
        /// only the addon handle and a wide string.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_ShowWarning( IntPtr aAddon, [MarshalAs(UnmanagedType.LPWStr)] string aText );
        /// <summary>
        /// ShowCefWindow and CloseCefWindow take only the addon handle and return nothing, so
        /// managed code gets no result from either call.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_ShowCefWindow( IntPtr aAddon );
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_CloseCefWindow( IntPtr aAddon );
        /// <summary>
        /// The URL crosses as a narrow LPStr; the call returns void, so no outcome of the
        /// connectivity test comes back through it.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_TestNetworkConnectivity( IntPtr aAddon, [MarshalAs(UnmanagedType.LPStr)] string aURL );
        /// <summary>
        /// aData is passed through as a raw pointer; the marshaller neither copies nor frees it, so
        /// its layout and lifetime are set by whoever made it.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_SelectionChanged( IntPtr aAddon, IntPtr aData );
        /// <summary>
        /// aPossibly defaults to true and crosses as a one-byte boolean.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_ProjectSettingsChanged( IntPtr aAddon, [MarshalAs(UnmanagedType.I1)] bool aPossibly = true );
        /// <summary>
        /// ProjectOpened and ProjectClosed carry only the addon handle;
        /// AddonBase_ProjectSettingsChanged above is the member of this group with an extra flag.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_ProjectOpened( IntPtr aAddon );
        [DllImport(KDLLImportName)] internal static extern void        AddonBase_ProjectClosed( IntPtr aAddon );
        /// <summary>
        /// BStr return values are allocated by the native side and freed by the marshaller after
        /// the managed string has been copied out.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs(UnmanagedType.BStr)] internal static extern string AddonBase_GetUID(IntPtr aAddon);
        /// <summary>
        /// The path and progress title cross as wide strings and aDeleteInputFile as a one-byte
        /// boolean; the returned string is the only result, and a null BSTR from the native side
        /// arrives as a null managed string.
        /// </summary>
        [DllImport(KDLLImportName)] [return:MarshalAs(UnmanagedType.BStr)] internal static extern string AddonBase_DecorateIfcExport(IntPtr aAddon, [MarshalAs(UnmanagedType.LPWStr)] string aPath, [MarshalAs(UnmanagedType.LPWStr)] string aProgressTitle, [MarshalAs(UnmanagedType.I1)] bool aDeleteInputFile);

        /// <summary>
        /// Callback types like this one are converted to native function pointers when passed to
        /// AddonBase_Create; with no UnmanagedFunctionPointer attribute they use the platform
        /// default calling convention.
        /// </summary>
        internal delegate void  AddonBaseCB_ProcessCompleted();
        /// <summary>
        /// aPath arrives as a wide string copied into a managed string for the duration of the
        /// call; with a void return, the int aCallable is what a later answer can be keyed to, in
        /// the way the ProjectSettings comments describe for their ids.
        /// </summary>
        internal delegate void  AddonBaseCB_ProcessFilesOfDirectory( [MarshalAs( UnmanagedType.LPWStr )] string aPath, int aCallable );
        /// <summary>
        /// aIsProxy arrives as a one-byte boolean and the three text inputs as wide strings, while
        /// aLastError and aCallable are plain ints; with a void return, any answer has to travel
        /// back separately, keyed by aCallable.
        /// </summary>
        internal delegate void  AddonBaseCB_GetCredentialsForRealm( [MarshalAs( UnmanagedType.LPWStr )] string aResoruceURI, [MarshalAs(UnmanagedType.I1)] bool aIsProxy, [MarshalAs( UnmanagedType.LPWStr )] string aRealm, int aLastError, int aCallable );
        /// <summary>
        /// I1 on the return makes the result a one-byte boolean, matching the native bool.
        /// </summary>
        [return: MarshalAs( UnmanagedType.I1 )] internal delegate bool  AddonBaseCB_Finished();
        /// <summary>
        /// Receives a native undoable operation; UndoableOperation_PeformAndDelete further down
        /// takes the same kind of pointer.
        /// </summary>
        [return: MarshalAs( UnmanagedType.I1 )] internal delegate bool AddonBaseCB_UndoableOperation( IntPtr undoableOp );
        /// <summary>
        /// aParaml crosses as a raw pointer that the marshaller neither copies nor frees, and the
        /// int result goes straight back to the native caller.
        /// </summary>
        internal delegate int   AddonBaseCB_HandleCustomUserMessage( int aCommand, int paramh, IntPtr aParaml );
        /// <summary>
        /// Returns a delegate to native code, which receives it as a function pointer; managed code
        /// has to keep that delegate referenced while the progress window uses it.
        /// </summary>
        internal delegate ProgressWindowHandler_HandleCommand AddonBaseCB_InitProgressWindow( System.IntPtr aMainWindow );
        /// <summary>
        /// Unlike the alert and warning callbacks the result is a plain int, so more than two
        /// outcomes can be returned; note aText comes before aTitle, the reverse of the
        /// title-then-text order of AddonBase_ShowAlert.
        /// </summary>
        internal delegate int AddonBaseCB_ShowApproval([MarshalAs(UnmanagedType.LPWStr)] string aText, [MarshalAs(UnmanagedType.LPWStr)] string aTitle);
        /// <summary>
        /// Parameters arrive text first, then title, so forwarding them to a dialog in the other
        /// order is an easy slip; the one-byte boolean result goes back to the native caller.
        /// </summary>
        [return: MarshalAs( UnmanagedType.I1 )] internal delegate bool AddonBaseCB_ShowAlert([MarshalAs(UnmanagedType.LPWStr)] string aText, [MarshalAs(UnmanagedType.LPWStr)] string aTitle);
        /// <summary>
        /// A single wide-string input and a one-byte boolean result.
        /// </summary>
        [return: MarshalAs( UnmanagedType.I1 )] internal delegate bool AddonBaseCB_ShowWarning([MarshalAs(UnmanagedType.LPWStr)] string aText);
        /// <summary>
        /// Takes nothing and returns a one-byte boolean; without the I1 attribute the managed side
        /// would produce a four-byte BOOL while a native one-byte bool is read.
        /// </summary>
        [return: MarshalAs( UnmanagedType.I1 )] internal delegate bool AddonBaseCB_DoEvents();

        // AddonBase - Handler
        [DllImport(KDLLImportName)] internal static extern void AddonBase_RegisterStatusHandler(
            IntPtr aAddon,
            StatusHandler_DoGetSelection aGetSelection,
            StatusHandler_DoSetSelection aSetSelection,
            StatusHandler_DoGetPens aGetPens,
            StatusHandler_DoGetAddonInfo aGetAddonInfo,
            StatusHandler_DoGetLocalizationInfo aGetLocalizationInfo,
            StatusHandler_ReloadLocalizations aReloadLocalizations);
        /// <summary>
        /// Registers six attribute callbacks in one call; native code receives them as function
        /// pointers in argument order, so the order here must follow the native prototype, and each
        /// delegate instance has to stay referenced after the call returns.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void AddonBase_RegisterAttributeHandler(
            IntPtr aAddon,
            AttributeHandler_HandleAttribute aHandleAttribute,
            AttributeHandler_HandleSetAttribute aHandleSetAttribute,
            AttributeHandler_HandleAttributes aHandleAttributes,
            AttributeHandler_GetSupportedAttributes aGetSupportedAttributes,
            AttributeHandler_GetAttributeUserData aGetAttributeUserData,
            AttributeHandler_SetAttributeUserData aSetAttributeUserData);
        /// <summary>
        /// Takes sixteen delegates after the handle: list, delete, thirteen per-kind getters and
        /// the request callback. The getter order here (wall, slab, roof, shell, door, window,
        /// skylight, lamp, beam, column, object, opening, zone) differs from the order the delegate
        /// types are declared below, so matching them by position needs care.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void AddonBase_RegisterElementHandler(
            IntPtr aAddon,
            ElementHandler_ListElements aListElements,
            ElementHandler_DeleteElements aDeleteElements,
            ElementHandler_GetWallHandler aWallCB,
            ElementHandler_GetSlabHandler aSlabCB,
            ElementHandler_GetRoofHandler aRoofCB,
            ElementHandler_GetShellHandler aShellCB,
            ElementHandler_GetDoorHandler aDoorCB,
            ElementHandler_GetWindowHandler aWindowCB,
            ElementHandler_GetSkylightHandler aSkylightCB,
            ElementHandler_GetLampHandler aLampCB,
            ElementHandler_GetBeamHandler aBeamCB,
            ElementHandler_GetColumnHandler aColumnCB,
            ElementHandler_GetObjectHandler aObjectCB,
            ElementHandler_GetOpeningHandler aOpeningCB,
            ElementHandler_GetZoneHandler aZoneCB,
            ElementHandler_HandleRequest aRequestCB);
        /// <summary>
        /// Passes a request on to the library's default element request handling for the given
        /// handler.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void ElementHandler_DefaultRequestHandle(IntPtr handler, IntPtr request);
        /// <summary>
        /// The project and addon data callbacks share one signature, so the two arguments are told
        /// apart only by position.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void AddonBase_RegisterCustomDataHandler(
            IntPtr aAddon,
            CustomDataHandler_HandleProjectData aHandleProjectData,
            CustomDataHandler_HandleAddonData aHandleAddonData);
        /// <summary>
        /// Completes a pending native operation identified by aCompletableId, the id handed to a
        /// callback earlier; each id is completed through one of these functions.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void CompleteCallback_Int( int aCompletableId, int aResultCode );
        /// <summary>
        /// The string result crosses as a wide LPWStr that lives only for this call, so native code
        /// has to copy it if it keeps it past the return.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void CompleteCallback_String(int aCompletableId, int aResultCode, [MarshalAs(UnmanagedType.LPWStr)] string aResult);
        /// <summary>
        /// Two-string form; both results are wide strings valid only during the call, with
        /// aResultCode beside them as in the single-string form.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void CompleteCallback_Strings(int aCompletableId, int aResultCode, [MarshalAs(UnmanagedType.LPWStr)] string aResult1, [MarshalAs(UnmanagedType.LPWStr)] string aResult2);
        /// <summary>
        /// Completes an HTTP request with a response body; aDataLength is passed separately because
        /// the byte array is marshalled as a bare pointer, so the native side reads exactly that
        /// many bytes and the two must agree.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void CompleteHTTPRequest( int aCompletableId, int aHTTPCode, byte[] aData, int aDataLength, [MarshalAs( UnmanagedType.LPStr )] string aContentType, [MarshalAs( UnmanagedType.LPStr )] string aResponseReason );
        /// <summary>
        /// Progress for a pending HTTP request is reported as nominator over denominator; for
        /// example 3 and 4 report three quarters done.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void ProgressHTTPRequest( int aCompletableId, int nominator, int denominator, [MarshalAs( UnmanagedType.LPWStr )] string aProgressMessage );

        // ProjectSettings
        [DllImport(KDLLImportName)] internal static extern void InitProjectSettings( ProjectSettings_SyncFromSystem aSyncFromSystemCB, ProjectSettings_SaveToSystem aPropertyChangedCB, ProjectSettings_GetCoordinateSystemOffset aGetOffset );
        /// <summary>
        /// The callee receives a completable id instead of returning a value and must answer later
        /// through CompleteCallback_String with that id.
        /// </summary>
        internal delegate void ProjectSettings_SyncFromSystem( int aStringCompletable ); // CompleteCallback_String
        /// <summary>
        /// The result is reported later through CompleteCallback_Int using aIntCompletable rather
        /// than through a return value.
        /// </summary>
        internal delegate void ProjectSettings_SaveToSystem( [MarshalAs(UnmanagedType.LPWStr)] string aSerializedData, int aIntCompletable ); // CompleteCallback_Int
        /// <summary>
        /// No MarshalAs on the return, so the bool crosses as the default four-byte value, unlike
        /// the I1 booleans elsewhere in this file.
        /// </summary>
        internal delegate bool ProjectSettings_GetCoordinateSystemOffset(out TPoint3D aTarget);

        // Config
        [DllImport(KDLLImportName)] internal static extern void       Config_Initialize( [MarshalAs( UnmanagedType.LPWStr )] string aConfigFile );
        /// <summary>
        /// Creates a native config object whose handle goes to the other Config_* calls and is
        /// released with Config_Delete; Config_Initialize above takes only a file path and no
        /// handle.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     Config_Create();
        /// <summary>
        /// After this the handle must not be passed to any Config_* call.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void       Config_Delete( IntPtr aConfig );
        /// <summary>
        /// The BStr result is copied into a managed string and freed by the marshaller; a null BSTR
        /// would become a null managed string.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string Config_GetProperty( IntPtr aConfig, [MarshalAs( UnmanagedType.LPWStr )] string aProperty );
        /// <summary>
        /// The caller's aDefaultValue goes in as a one-byte boolean beside the wide property name,
        /// and the result comes back the same way.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool Config_GetBoolProperty( IntPtr aConfig, [MarshalAs( UnmanagedType.LPWStr )] string aProperty, [MarshalAs( UnmanagedType.I1 )] bool aDefaultValue );
        /// <summary>
        /// Both name and value are wide strings; the one-byte boolean result is the only outcome
        /// returned.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool Config_SetProperty( IntPtr aConfig, [MarshalAs( UnmanagedType.LPWStr )] string aProperty, [MarshalAs( UnmanagedType.LPWStr )] string aValue );
        /// <summary>
        /// Settings are addressed by int here, unlike the string-keyed properties above; the value
        /// comes back as a BStr the marshaller frees.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string Config_GetSetting( IntPtr aConfig, int aSetting );

        // Exceptions
        [DllImport(KDLLImportName)] internal static extern void       ExceptionTest();
        /// <summary>
        /// The handler delegate is stored natively, so it must stay referenced for as long as it is
        /// registered.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void       RegisterExceptionHandler( Exception_Handler aHandler );
        /// <summary>
        /// The message crosses as a wide string here, while Exception_Handler below receives its
        /// message as a narrow LPStr, so the two ends use different encodings for the message text.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void       ThrowException( [MarshalAs( UnmanagedType.LPWStr )] string aMessage, int aCode );

        /// <summary>
        /// The message crosses as a narrow LPStr while the formatted text crosses as a wide LPWStr.
        /// </summary>
        internal delegate void  Exception_Handler([MarshalAs(UnmanagedType.LPStr)] string aMessage, int aCode, [MarshalAs(UnmanagedType.LPWStr)] string aFormattedException);

        // SolveriaUserData
        [DllImport(KDLLImportName)] internal static extern IntPtr     SolveriaUserData_Create();
        /// <summary>
        /// Releases the object made by SolveriaUserData_Create; the handle must not be used
        /// afterwards.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void       SolveriaUserData_Delete( IntPtr aUserData );
        /// <summary>
        /// The buffer and its length are passed separately because LPArray passes only a pointer;
        /// aDataLength must not exceed the array length.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern int        SolveriaUserData_ReadFromMemory( IntPtr aUserData, [MarshalAs( UnmanagedType.LPArray )] byte[] aData, int aDataLength );
        /// <summary>
        /// LPStr return: the marshaller copies the narrow string and then frees the native pointer
        /// with the COM task allocator.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.LPStr )]  internal static extern string SolveriaUserData_GetLastParseErrorMsg( IntPtr aUserData );
        /// <summary>
        /// Serializes into a caller buffer of aBufferLength bytes; the int result comes from the
        /// native side and carries the outcome.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern int        SolveriaUserData_Serialize(IntPtr aUserData, [MarshalAs(UnmanagedType.LPArray )] byte[] aOutputBuffer, int aBufferLength );
        /// <summary>
        /// Pairs with SolveriaUserData_MakeDefault on the next line; the result is a one-byte
        /// boolean.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool SolveriaUserData_IsDefault( IntPtr aUserData );
        [DllImport(KDLLImportName)] internal static extern void       SolveriaUserData_MakeDefault( IntPtr aUserData );
        /// <summary>
        /// Returns a raw native pointer of the kind the SolveriaXMLProperties_* calls take; a
        /// SolveriaXMLProperties_Delete import exists, so whether to delete a returned pointer
        /// depends on the native ownership rules.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     SolveriaUserData_GetProperties( IntPtr aUserData );
        /// <summary>
        /// The IFC properties come back as an untyped pointer, the same IntPtr type the
        /// IFCUserData_* calls take.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     SolveriaUserData_GetIfcProperties(IntPtr aUserData );
        /// <summary>
        /// The property sets pointer can be walked with SolveriaXMLPropertySets_GetFirstSet and
        /// SolveriaXMLPropertySets_NextSet, or searched by name with
        /// SolveriaXMLPropertySets_GetSet.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     SolveriaUserData_GetPropertySets(IntPtr aUserData );
        /// <summary>
        /// The data name crosses as a narrow LPStr, unlike the wide JSON text of FromJson; the
        /// answer is a one-byte boolean.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool SolveriaUserData_HasData( IntPtr aUserData, [MarshalAs( UnmanagedType.LPStr )] string aDataName );
        /// <summary>
        /// The result is an untyped pointer; HasData above answers with a boolean for the same
        /// narrow-string name.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     SolveriaUserData_GetData( IntPtr aUserData, [MarshalAs( UnmanagedType.LPStr )] string aDataName );
        /// <summary>
        /// Uses the same narrow-string name as HasData and GetData and returns nothing.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void       SolveriaUserData_ClearData( IntPtr aUserData, [MarshalAs( UnmanagedType.LPStr )] string aDataName );
        /// <summary>
        /// JSON text comes back as a BStr the marshaller frees; FromJson below takes the same kind
        /// of text as a wide string.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )]  internal static extern string SolveriaUserData_ToJson( IntPtr aUserData );
        /// <summary>
        /// Returns void, so no result comes back for the JSON text here;
        /// SolveriaUserData_GetLastParseErrorMsg is the import in this group that returns a parse
        /// error message.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void       SolveriaUserData_FromJson( IntPtr aUserData, [MarshalAs( UnmanagedType.LPWStr )] string aJson );

        // SolveriaUserDataProperties
        [DllImport(KDLLImportName)] internal static extern void       SolveriaXMLProperties_Delete( IntPtr aProperties );
        /// <summary>
        /// Emptiness check on a properties pointer, answered as a one-byte boolean.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool SolveriaXMLProperties_IsEmpty( IntPtr aProperties );
        /// <summary>
        /// Clear returns nothing, unlike ClearUniqueProperty below, which returns a one-byte
        /// boolean.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void       SolveriaXMLProperties_Clear( IntPtr aProperties );

        /// <summary>
        /// Property names cross as narrow LPStr while the default and the returned value are wide,
        /// so names have to fit the platform's narrow encoding; the OrDefault form takes the
        /// fallback as an argument in the same call.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string SolveriaXMLProperties_GetUniquePropertyValueOrDefault( IntPtr aProperties, [MarshalAs( UnmanagedType.LPStr )] string aPropertyName, [MarshalAs( UnmanagedType.LPWStr )] string aDefaultValue );
        /// <summary>
        /// Unlike the OrDefault form no fallback is passed; a null BSTR result would marshal to a
        /// null managed string.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string SolveriaXMLProperties_GetUniquePropertyValue( IntPtr aProperties, [MarshalAs( UnmanagedType.LPStr )] string aPropertyName );
        /// <summary>
        /// Narrow name in, one-byte boolean answer out.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool SolveriaXMLProperties_HasUniquePropertyValue( IntPtr aProperties, [MarshalAs( UnmanagedType.LPStr )] string aPropertyName );
        /// <summary>
        /// Sets a wide-string value under a narrow name; the boolean result is the only outcome,
        /// since the call has no other output.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool SolveriaXMLProperties_SetUniquePropertyValue( IntPtr aProperties, [MarshalAs( UnmanagedType.LPStr )] string aPropertyName, [MarshalAs( UnmanagedType.LPWStr )] string aValue );
        /// <summary>
        /// Raw byte data is passed with an explicit length because the array crosses as a bare
        /// pointer.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool SolveriaXMLProperties_SetUniquePropertyCDataValue(IntPtr aProperties, [MarshalAs( UnmanagedType.LPStr )] string aPropertyName, [MarshalAs( UnmanagedType.LPArray )] byte[] aValue, int aValueLength );
        /// <summary>
        /// Narrow name in, one-byte boolean result out.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool SolveriaXMLProperties_ClearUniqueProperty( IntPtr aProperties, [MarshalAs( UnmanagedType.LPStr )] string aPropertyName );
        /// <summary>
        /// Serializes the properties to JSON in a marshaller-freed BStr, next to the similar ToJson
        /// imports for user data and IFC objects.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string SolveriaXMLProperties_ToJson( IntPtr aProperties );

        /// <summary>
        /// Returns the first element of the unique properties, to be walked with
        /// TiXmlElement_NextSibling.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     SolveriaXMLProperties_GetFirstUniqueProperty( IntPtr aProperties );
        /// <summary>
        /// Walks the native element list; a zero pointer from the native side ends the iteration.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     TiXmlElement_NextSibling( IntPtr aElement );
        /// <summary>
        /// Element name returned as a BStr; TextValue and Attribute below read other parts of the
        /// same element pointer.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string TiXmlElement_Name( IntPtr aElement );
        /// <summary>
        /// Text content of the element as a BStr.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string TiXmlElement_TextValue( IntPtr aElement );
        /// <summary>
        /// The attribute name crosses as a wide string, unlike the narrow property names of the
        /// SolveriaXMLProperties calls.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string TiXmlElement_Attribute( IntPtr aElement, [MarshalAs( UnmanagedType.LPWStr )] string aAttributeName );
        /// <summary>
        /// Descends one level; together with TiXmlElement_NextSibling this allows a depth-first
        /// walk of the element tree.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     TiXmlElement_FirstChildElement( IntPtr aElement );

        /// <summary>
        /// Delete import for the property sets pointer type.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void       SolveriaXMLPropertySets_Delete( IntPtr aSets );
        /// <summary>
        /// Starts iteration over property sets, continued with SolveriaXMLPropertySets_NextSet.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     SolveriaXMLPropertySets_GetFirstSet( IntPtr aSets );
        /// <summary>
        /// Takes the current set and returns the next; the parameter is a set pointer, not the sets
        /// container, despite its name aProperties.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     SolveriaXMLPropertySets_NextSet( IntPtr aProperties );
        /// <summary>
        /// Direct lookup by wide-string set name instead of walking the list.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     SolveriaXMLPropertySets_GetSet( IntPtr aSets, [MarshalAs( UnmanagedType.LPWStr )] string aSetName );
        /// <summary>
        /// Set name as a BStr; takes a single set pointer from GetFirstSet, NextSet or GetSet.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string SolveriaXMLPropertySet_GetName( IntPtr aProperties );

        // IFCUserData
        [DllImport(KDLLImportName)] internal static extern IntPtr     IFCUserData_Create();
        /// <summary>
        /// Releases the IFC user data made by IFCUserData_Create.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void       IFCUserData_Delete( IntPtr aIFC );
        /// <summary>
        /// The whole IFC user data serialized to JSON in a BStr; the set, property, value and
        /// value-type levels below each have their own ToJSON.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserData_ToJSON( IntPtr aIFC );

        /// <summary>
        /// Checks for a property by set name and property name, both wide strings, without fetching
        /// either pointer.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserData_HasProperty( IntPtr aIFC, [MarshalAs( UnmanagedType.LPWStr )] string aSetName, [MarshalAs( UnmanagedType.LPWStr )] string aPropertyName );
        /// <summary>
        /// Lookup by wide-string name; GetPropertySet on the next line is the index-based
        /// alternative.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     IFCUserData_GetPropertySetByName( IntPtr aIFC, [MarshalAs( UnmanagedType.LPWStr )] string aSetName );
        /// <summary>
        /// Pair with IFCUserData_GetPropertySetsCount to loop over the sets by index.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     IFCUserData_GetPropertySet( IntPtr aIFC, int aIndex );
        /// <summary>
        /// Count as a plain int for the index loop with GetPropertySet.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern int        IFCUserData_GetPropertySetsCount( IntPtr aIFC );

        // IFCUserDataPropertySet
        [DllImport(KDLLImportName)] internal static extern void       IFCUserDataPropertySet_Delete( IntPtr aSet );
        /// <summary>
        /// The property set serialized to JSON as a BStr.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataPropertySet_ToJSON( IntPtr aSet );
        /// <summary>
        /// GetName and GetDisplayName both return BStr strings for the same set pointer.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataPropertySet_GetName( IntPtr aSet );
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataPropertySet_GetDisplayName( IntPtr aSet );
        /// <summary>
        /// The entity name crosses as a wide string; the one-byte boolean answers for this set
        /// only.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataPropertySet_IsApplicableOnEntity( IntPtr aSet, [MarshalAs( UnmanagedType.LPWStr )] string aEntity );
        /// <summary>
        /// Property check within one set by wide-string name.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataPropertySet_HasProperty( IntPtr aSet, [MarshalAs( UnmanagedType.LPWStr )] string aProperty );
        /// <summary>
        /// Name lookup within the set; GetProperty on the next line takes an index instead.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     IFCUserDataPropertySet_GetPropertyByName( IntPtr aSet, [MarshalAs( UnmanagedType.LPWStr )] string aName );
        /// <summary>
        /// Loop with IFCUserDataPropertySet_GetPropertiesCount to visit each property by index.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     IFCUserDataPropertySet_GetProperty( IntPtr aSet, int aIndex );
        [DllImport(KDLLImportName)] internal static extern int        IFCUserDataPropertySet_GetPropertiesCount( IntPtr aSet );

        // IFCUserDataProperty
        [DllImport(KDLLImportName)] internal static extern void       IFCUserDataProperty_Delete( IntPtr aProperty );
        /// <summary>
        /// The property serialized to JSON in a BStr.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataProperty_ToJSON( IntPtr aProperty );
        /// <summary>
        /// Name, display name and description are three separate BStr reads, each copied and freed
        /// by the marshaller per call.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataProperty_GetName( IntPtr aProperty );
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataProperty_GetDisplayName( IntPtr aProperty );
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataProperty_GetDescription( IntPtr aProperty );
        /// <summary>
        /// The type comes back as a raw int; IFCUserDataProperty_SetPropertyType below takes an int
        /// of the same kind.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern int        IFCUserDataProperty_GetTypeEnum( IntPtr aProperty );
        /// <summary>
        /// String and display-string forms of the whole property value, each a BStr.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataProperty_GetValueAsString( IntPtr aProperty );
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataProperty_GetValueAsDisplayString( IntPtr aProperty );
        /// <summary>
        /// Value types are read per column, and values by both index and column; GetValuesCount
        /// gives the number of indices.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     IFCUserDataProperty_GetValueType( IntPtr aProperty, int aColumn );
        /// <summary>
        /// Both aIndex and aColumn are plain ints passed through with no checks on the managed
        /// side.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     IFCUserDataProperty_GetValue( IntPtr aProperty, int aIndex, int aColumn );
        /// <summary>
        /// Count for aIndex in GetValue.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern int        IFCUserDataProperty_GetValuesCount( IntPtr aProperty );
        /// <summary>
        /// One-byte boolean flag of the property.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataProperty_IsCustom( IntPtr aProperty );
        /// <summary>
        /// aIFCPropertyType is an int of the kind GetTypeEnum returns; the one-byte result is the
        /// only outcome.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataProperty_SetPropertyType( IntPtr aProperty, int aIFCPropertyType );

        // IFCUserDataValue
        [DllImport(KDLLImportName)] internal static extern void       IFCUserDataValue_Delete( IntPtr aValue );
        /// <summary>
        /// The value serialized to JSON in a BStr.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataValue_ToJSON( IntPtr aValue );
        /// <summary>
        /// String and display-string forms, both BStr, matching the property-level pair.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataValue_GetAsString( IntPtr aValue );
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataValue_GetAsDisplayString( IntPtr aValue );
        /// <summary>
        /// Definition text as a BStr, like IFCUserDataValueType_GetDefinition.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataValue_GetDefinition( IntPtr aValue );
        /// <summary>
        /// Returns a double, which crosses by value without conversion.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern double     IFCUserDataValue_GetAsReal( IntPtr aValue );
        /// <summary>
        /// Returns a long, a 64-bit integer on the managed side, so the native function has to
        /// return a 64-bit value for the result to be read correctly; SetIntValue below also takes
        /// a long.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern long       IFCUserDataValue_GetAsInt( IntPtr aValue );
        /// <summary>
        /// Boolean getter with I1 marshalling, separate from the int-valued logical getter on the
        /// next line.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataValue_GetAsBool( IntPtr aValue );
        /// <summary>
        /// Logical values come back as an int rather than a bool, so more than two states can
        /// cross; SetLogicalValue takes an int as well.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern int        IFCUserDataValue_GetAsLogical( IntPtr aValue );
        /// <summary>
        /// One-byte boolean flag of the value.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataValue_IsReferenced( IntPtr aValue );
        /// <summary>
        /// Returns a value-type pointer of the kind the IFCUserDataValueType_* calls take.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     IFCUserDataValue_GetDataType( IntPtr aValue );
        /// <summary>
        /// Sub-value by int index, returned as a raw pointer.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     IFCUserDataValue_GetSubValue( IntPtr aValue, int aIndex );
        /// <summary>
        /// Each typed setter reports a one-byte boolean; this one takes a double by value.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataValue_SetDoubleValue( IntPtr aValue, double aDoubleValue );
        /// <summary>
        /// Takes a 64-bit long, matching GetAsInt.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataValue_SetIntValue( IntPtr aValue, long aIntValue );
        /// <summary>
        /// Both the argument and the result cross as one-byte booleans.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataValue_SetBoolValue( IntPtr aValue, [MarshalAs( UnmanagedType.I1 )] bool aBoolValue );
        /// <summary>
        /// Logical values are set as an int, matching GetAsLogical.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataValue_SetLogicalValue( IntPtr aValue, int aIntValue );
        /// <summary>
        /// Generic setter taking the value as a wide string, beside the typed setters above.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataValue_SetValue( IntPtr aValue, [MarshalAs( UnmanagedType.LPWStr )] string aStringValue );

        // IFCUserDataValueType
        [DllImport(KDLLImportName)] internal static extern void       IFCUserDataValueType_Delete( IntPtr aType );
        /// <summary>
        /// The value type serialized to JSON in a BStr.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataValueType_ToJSON( IntPtr aType );
        /// <summary>
        /// IFC type name as a BStr; SetType below writes it together with the primitive type.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataValueType_GetIfcType( IntPtr aType );
        /// <summary>
        /// The primitive type is read as an int here but written as a wide string by SetType, so
        /// reading and writing use different forms.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern int        IFCUserDataValueType_GetPrimitiveTypeEnum( IntPtr aType );
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataValueType_GetDisplayName( IntPtr aType );
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataValueType_GetDefinition( IntPtr aType );
        /// <summary>
        /// GetUnitName and GetUnit are two separate BStr reads on the same type pointer.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataValueType_GetUnitName( IntPtr aType );
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string IFCUserDataValueType_GetUnit( IntPtr aType );
        /// <summary>
        /// One-byte boolean flags; HasBaseType pairs with GetBaseType below.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataValueType_IsDerived( IntPtr aType );
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataValueType_HasBaseType( IntPtr aType );
        /// <summary>
        /// Base type as another raw value-type pointer.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr     IFCUserDataValueType_GetBaseType( IntPtr aType );
        /// <summary>
        /// Count of complex components as a plain int.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern int        IFCUserDataValueType_GetComplexComponentsCount( IntPtr aType );
        /// <summary>
        /// Both the IFC type and the primitive type are set in one call; the bool result comes from
        /// the native side.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool IFCUserDataValueType_SetType( IntPtr aType, [MarshalAs( UnmanagedType.LPWStr )] string aIfcType, [MarshalAs( UnmanagedType.LPWStr )] string aPrimitiveType );

        // XMLParsers
        [DllImport(KDLLImportName)] internal static extern IntPtr     CMaterialXMLParser_Create();
        /// <summary>
        /// Releases a parser made by CMaterialXMLParser_Create.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern void       CMaterialXMLParser_Delete( IntPtr aParser );
        /// <summary>
        /// Parses the file named by a wide-string path and returns an int from the native side.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern int        CMaterialXMLParser_Parse( IntPtr aParser, [MarshalAs( UnmanagedType.LPWStr )] string aFileName );
        /// <summary>
        /// The target pointer is supplied by the caller, such as one from SolveriaUserData_Create,
        /// so its lifetime stays with the caller; the path crosses as a wide string and the result
        /// as a one-byte boolean.
        /// </summary>
        [DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool CMaterialXMLParser_GetUserData(IntPtr aParser, [MarshalAs( UnmanagedType.LPWStr )] string aPath, IntPtr aSolveriaUserDataTarget);


        // Attribute Utils

        [DllImport(KDLLImportName)][return:MarshalAs(UnmanagedType.LPStr)] internal static extern string AttributeTypeToString(int aType);
        /// <summary>
        /// Goes the other way from AttributeTypeToString above: a narrow type name in, an int out;
        /// that string form is an LPStr return, which the marshaller frees with the COM task
        /// allocator after copying.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern int AttributeTypeFromString([MarshalAs( UnmanagedType.LPStr )] string aType);

		// AddonBase Plugin
		[DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string AddonBase_ExecutePlugin(System.IntPtr aAddon, [MarshalAs(UnmanagedType.LPWStr)] string plugin, [MarshalAs(UnmanagedType.LPWStr)] string data);

		/// <summary>
		/// Path as a wide string, one-byte boolean result.
		/// </summary>
		[DllImport(KDLLImportName)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool AddonBase_PreprocessDirectory(System.IntPtr aAddon, [MarshalAs(UnmanagedType.LPWStr)] string aPath);

		// Misc

		[DllImport(KDLLImportName)] internal static extern int StringVector_GetSize(IntPtr intPtr);
		/// <summary>
		/// Element by int index as a BStr; StringVector_GetSize gives the bound.
		/// </summary>
		[DllImport(KDLLImportName)] [return: MarshalAs(UnmanagedType.BStr)] internal static extern string StringVector_Get(IntPtr intPtr, int index);
		/// <summary>
		/// Appends a wide string that is copied for the call; the list callbacks below receive
		/// pointers named aStringVectorIds.
		/// </summary>
		[DllImport(KDLLImportName)] internal static extern void StringVector_Append(IntPtr intPtr, [MarshalAs(UnmanagedType.LPWStr)] String aVal);

		/// <summary>
		/// As the name says, this performs the operation and deletes it, so the pointer must not be
		/// used after the call.
		/// </summary>
		[DllImport(KDLLImportName)] internal static extern void UndoableOperation_PeformAndDelete( IntPtr intPtr );
		/// <summary>
		/// Name as a BStr; read it before UndoableOperation_PeformAndDelete, since the pointer is
		/// gone after that call.
		/// </summary>
		[DllImport(KDLLImportName)][return:MarshalAs(UnmanagedType.BStr)] internal static extern string UndoableOperation_GetName(IntPtr intPtr);

		/// <summary>
		/// Writes bytesLength bytes of the array starting at offset; offset + bytesLength must stay
		/// within the array.
		/// </summary>
		[DllImport(KDLLImportName)] internal static extern void OutputStream_Write(IntPtr intPtr, byte[] bytes, int offset, int bytesLength);
		/// <summary>
		/// Flush and Close take only the stream pointer and return nothing.
		/// </summary>
		[DllImport(KDLLImportName)] internal static extern void OutputStream_Flush(IntPtr intPtr);
		[DllImport(KDLLImportName)] internal static extern void OutputStream_Close(IntPtr intPtr);
        /// <summary>
        /// Returns a handle for a response that is finished later, unlike CompleteHTTPRequest,
        /// which sends the whole body at once.
        /// </summary>
        [DllImport(KDLLImportName)] internal static extern IntPtr CompleteHTTPRequestDelayed(int iCompletableId, int aHTTPCode, [MarshalAs(UnmanagedType.LPStr)] string aReason);

		// HTTP Server (developer api)
		internal delegate void HTTPServer_RequestCallback(IntPtr aRequest, int aCallbackId);

		/// <summary>
		/// HTTP method as a BStr, read from a request pointer such as the one
		/// HTTPServer_RequestCallback receives.
		/// </summary>
		[DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string HTTPRequest_GetMethod(System.IntPtr aRequest); // string
		/// <summary>
		/// Request URI as a BStr.
		/// </summary>
		[DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string HTTPRequest_GetURI(System.IntPtr aRequest); // string
		/// <summary>
		/// Copies the request body into a caller buffer of aBufferLength bytes and returns an int
		/// from the native side.
		/// </summary>
		[DllImport(KDLLImportName)] internal static extern int HTTPRequest_GetBody(System.IntPtr aRequest, [MarshalAs(UnmanagedType.LPArray)] byte[] aOutputBuffer, int aBufferLength);
		/// <summary>
		/// One-byte boolean flag on the request.
		/// </summary>
		[DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool HTTPRequest_IsShortRequest(System.IntPtr aRequest); // bool

		/// <summary>
		/// The single string argument crosses as a narrow LPStr; the returned handle goes to the
		/// other HTTPServer_* calls and is released with HTTPServer_Delete.
		/// </summary>
		[DllImport(KDLLImportName)] internal static extern IntPtr HTTPServer_Create([MarshalAs(UnmanagedType.LPStr)] string s);
		/// <summary>
		/// Takes the handle from HTTPServer_Create, which must not be used afterwards.
		/// </summary>
		[DllImport(KDLLImportName)] internal static extern void HTTPServer_Delete(IntPtr aServer);
		/// <summary>
		/// Port and range default to zero when left out.
		/// </summary>
		[DllImport(KDLLImportName)] internal static extern void HTTPServer_StartServer(IntPtr aServer, int aPort = 0, int aRange = 0);
		/// <summary>
		/// Running state as a one-byte boolean.
		/// </summary>
		[DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool HTTPServer_IsRunning(IntPtr aServer);
		[DllImport(KDLLImportName)] internal static extern void HTTPServer_StopServer(IntPtr aServer);
		/// <summary>
		/// The port comes back as an int read from the server handle.
		/// </summary>
		[DllImport(KDLLImportName)] internal static extern int HTTPServer_GetPort(IntPtr aServer);
		/// <summary>
		/// The server name goes in as a narrow LPStr and is read back as a BStr by GetServerName,
		/// so the two directions use different string forms.
		/// </summary>
		[DllImport(KDLLImportName)] internal static extern void HTTPServer_SetServerName(IntPtr aServer, [MarshalAs(UnmanagedType.LPStr)] string aServerName);
		[DllImport(KDLLImportName)] [return: MarshalAs( UnmanagedType.BStr )] internal static extern string HTTPServer_GetServerName(IntPtr aServer);
		/// <summary>
		/// The only import that sets its calling convention and character set explicitly; the
		/// others use the platform default convention, so a change to this line alters how the
		/// callback address and the wide address string cross the boundary.
		/// </summary>
		[DllImport(KDLLImportName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)] internal static extern IntPtr HTTPServer_RegisterRequestHandler( IntPtr aServer, HTTPServer_RequestCallback aCallback, [MarshalAs( UnmanagedType.LPWStr )] string aAddress );
		/// <summary>
		/// Takes the handler pointer returned by HTTPServer_RegisterRequestHandler together with
		/// the address; unlike that import it sets no explicit calling convention or character set.
		/// </summary>
		[DllImport(KDLLImportName)] internal static extern void HTTPServer_UnregisterRequestHandler(IntPtr aServer, IntPtr aHandler, [MarshalAs( UnmanagedType.LPWStr )] string aAddress);

		// IBeamHandler //
		internal delegate void IBeamHandler_ListBeams(IntPtr aStringVectorIds);
		/// <summary>
		/// Info callbacks take a DetailsType by value and a raw info pointer; DetailsType crosses
		/// with whatever layout its own declaration gives it.
		/// </summary>
		internal delegate void IBeamHandler_GetBeamInfo(DetailsType aDetails, IntPtr info);
		/// <summary>
		/// Delete receives a pointer named as a constant vector of ids, the input-side twin of the
		/// list pointer.
		/// </summary>
		internal delegate void IBeamHandler_DeleteBeams(IntPtr aConstStringVectorIds);
		/// <summary>
		/// The returned managed string is turned into a newly allocated BSTR handed to the native
		/// caller, which then owns it; returning null yields a null BSTR.
		/// </summary>
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string IBeamHandler_SetBeamInfo(DetailsType aDetails, IntPtr info);

		// IColumnHandler //
		internal delegate void IColumnHandler_ListColumns(IntPtr aStringVectorIds);
		/// <summary>
		/// Column callbacks mirror the beam ones slot for slot, so TColumnHandler_CB below has the
		/// same shape as TBeamHandler_CB.
		/// </summary>
		internal delegate void IColumnHandler_GetColumnInfo(DetailsType aDetails, IntPtr info);
		internal delegate void IColumnHandler_DeleteColumns(IntPtr aConstStringVectorIds);
		/// <summary>
		/// A BStr is allocated per call for the native caller, as for the beam setter.
		/// </summary>
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string IColumnHandler_SetColumnInfo(DetailsType aDetails, IntPtr info);

		// IDoorHandler //
		internal delegate void IDoorHandler_ListDoors(IntPtr aStringVectorIds);
		/// <summary>
		/// Door callbacks repeat the list, info, delete and set-info pattern with door-specific
		/// delegate types.
		/// </summary>
		internal delegate void IDoorHandler_GetDoorInfo(DetailsType aDetails, IntPtr info);
		internal delegate void IDoorHandler_DeleteDoors(IntPtr aConstStringVectorIds);
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string IDoorHandler_SetDoorInfo(DetailsType aDetails, IntPtr info);

		// IElementHandler //
		internal delegate int IElementHandler_GetFeatures(int aType);

		// ILampHandler //
		internal delegate void ILampHandler_ListLamps(IntPtr aStringVectorIds);
		/// <summary>
		/// The lamp group has the same four signatures as the other element groups.
		/// </summary>
		internal delegate void ILampHandler_GetLampInfo(DetailsType aDetails, IntPtr info);
		internal delegate void ILampHandler_DeleteLamps(IntPtr aConstStringVectorIds);
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string ILampHandler_SetLampInfo(DetailsType aDetails, IntPtr info);

		// IObjectHandler //
		internal delegate void IObjectHandler_ListObjects(IntPtr aStringVectorIds);
		/// <summary>
		/// Because each element kind has its own delegate types, a delegate instance of one kind
		/// cannot be assigned to another kind's slot even though the signatures match.
		/// </summary>
		internal delegate void IObjectHandler_GetObjectInfo(DetailsType aDetails, IntPtr info);
		/// <summary>
		/// List and delete both take a bare IntPtr, so passing one pointer where the other is meant
		/// compiles without complaint.
		/// </summary>
		internal delegate void IObjectHandler_DeleteObjects(IntPtr aConstStringVectorIds);
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string IObjectHandler_SetObjectInfo(DetailsType aDetails, IntPtr info);

		// IOpeningHandler //
		internal delegate void IOpeningHandler_ListOpenings(IntPtr aStringVectorIds);
		/// <summary>
		/// Opening group, with the same four signatures.
		/// </summary>
		internal delegate void IOpeningHandler_GetOpeningInfo(DetailsType aDetails, IntPtr info);
		internal delegate void IOpeningHandler_DeleteOpenings(IntPtr aConstStringVectorIds);
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string IOpeningHandler_SetOpeningInfo(DetailsType aDetails, IntPtr info);

		// IRoofHandler //
		internal delegate void IRoofHandler_ListRoofs(IntPtr aStringVectorIds);
		/// <summary>
		/// Roof group, with the same four signatures.
		/// </summary>
		internal delegate void IRoofHandler_GetRoofInfo(DetailsType aDetails, IntPtr info);
		internal delegate void IRoofHandler_DeleteRoofs(IntPtr aConstStringVectorIds);
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string IRoofHandler_SetRoofInfo(DetailsType aDetails, IntPtr info);

		// IShellHandler //
		internal delegate void IShellHandler_ListShells(IntPtr aStringVectorIds);
		/// <summary>
		/// Shell group, with the same four signatures.
		/// </summary>
		internal delegate void IShellHandler_GetShellInfo(DetailsType aDetails, IntPtr info);
		internal delegate void IShellHandler_DeleteShells(IntPtr aConstStringVectorIds);
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string IShellHandler_SetShellInfo(DetailsType aDetails, IntPtr info);
		// ISkylightHandler //
		internal delegate void ISkylightHandler_ListSkylights(IntPtr aStringVectorIds);
		/// <summary>
		/// Skylight group, with the same four signatures.
		/// </summary>
		internal delegate void ISkylightHandler_GetSkylightInfo(DetailsType aDetails, IntPtr info);
		internal delegate void ISkylightHandler_DeleteSkylights(IntPtr aConstStringVectorIds);
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string ISkylightHandler_SetSkylightInfo(DetailsType aDetails, IntPtr info);

		// ISlabHandler //
		internal delegate void ISlabHandler_ListSlabs(IntPtr aStringVectorIds);
		/// <summary>
		/// Slab group, with the same four signatures.
		/// </summary>
		internal delegate void ISlabHandler_GetSlabInfo(DetailsType aDetails, IntPtr info);
		internal delegate void ISlabHandler_DeleteSlabs(IntPtr aConstStringVectorIds);
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string ISlabHandler_SetSlabInfo(DetailsType aDetails, IntPtr info);

		// IWallHandler //
		internal delegate void IWallHandler_ListWalls(IntPtr aStringVectorIds);
		/// <summary>
		/// Wall group, with the same four signatures.
		/// </summary>
		internal delegate void IWallHandler_GetWallInfo(DetailsType aDetails, IntPtr info);
		internal delegate void IWallHandler_DeleteWalls(IntPtr aConstStringVectorIds);
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string IWallHandler_SetWallInfo(DetailsType aDetails, IntPtr info);

		// IWindowHandler //
		internal delegate void IWindowHandler_ListWindows(IntPtr aStringVectorIds);
		/// <summary>
		/// Window group, with the same four signatures.
		/// </summary>
		internal delegate void IWindowHandler_GetWindowInfo(DetailsType aDetails, IntPtr info);
		internal delegate void IWindowHandler_DeleteWindows(IntPtr aConstStringVectorIds);
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string IWindowHandler_SetWindowInfo(DetailsType aDetails, IntPtr info);

		// IZoneHandler //
		internal delegate void IZoneHandler_ListZones(IntPtr aStringVectorIds);
		/// <summary>
		/// Zone group, with the same four signatures.
		/// </summary>
		internal delegate void IZoneHandler_GetZoneInfo(DetailsType aDetails, IntPtr info);
		internal delegate void IZoneHandler_DeleteZones(IntPtr aConstStringVectorIds);
		[return:MarshalAs(UnmanagedType.BStr)] internal delegate string IZoneHandler_SetZoneInfo(DetailsType aDetails, IntPtr info);


        // LocalizationManager
        [DllImport( KDLLImportName )]
        [return: MarshalAs( UnmanagedType.BStr )] internal static extern string LocalizationManager_Get( int aCode );

        /// <summary>
        /// Looks up by a narrow-string code, while LocalizationManager_Get above takes an int; both
        /// return BStr strings the marshaller frees.
        /// </summary>
        [DllImport( KDLLImportName )]
        [return: MarshalAs( UnmanagedType.BStr )] internal static extern string LocalizationManager_GetCode( [MarshalAs( UnmanagedType.LPStr )] string aCode );

        /// <summary>
        /// aOnlyIfChanged crosses as a one-byte boolean; the call returns nothing.
        /// </summary>
        [DllImport( KDLLImportName )]
        internal static extern void LocalizationManager_ReloadLocalizations(
            [MarshalAs( UnmanagedType.I1 )] bool aOnlyIfChanged );

        /// <summary>
        /// LangInfo is passed by ref and holds strings, so it is copied in and back out and the
        /// fields written natively appear in the managed struct after the call; aIdentificator
        /// defaults to null, which crosses as a null pointer.
        /// </summary>
        [DllImport( KDLLImportName )]
        internal static extern void LocalizationManager_GetLang(ref LangInfo aInfo, [MarshalAs( UnmanagedType.LPWStr )] string aIdentificator = null );

        /// <summary>
        /// Fills the same LangInfo from an int Windows language code instead of a string
        /// identifier.
        /// </summary>
        [DllImport( KDLLImportName )]
        internal static extern void LocalizationManager_GetLangFromWindows( ref LangInfo aInfo, int aWindowsLangCode );

        /// <summary>
        /// The OS X identifier crosses as a narrow string, while the struct's iOSXId field holds it
        /// as UTF-16 with room for 31 characters.
        /// </summary>
        [DllImport( KDLLImportName )]
        internal static extern void LocalizationManager_GetLangFromOSX(
            ref LangInfo aInfo, [MarshalAs( UnmanagedType.LPStr )] string aOSXId );

        /// <summary>
        /// Count that bounds the index loop with LocalizationManager_GetLanguage.
        /// </summary>
        [DllImport( KDLLImportName )]
        internal static extern int LocalizationManager_GetLanguagesCount();

        /// <summary>
        /// Fills aOutLanguag for one index by ref and returns a one-byte boolean; the count above
        /// bounds the index.
        /// </summary>
        [DllImport( KDLLImportName )]
        [return: MarshalAs( UnmanagedType.I1 )] internal static extern bool LocalizationManager_GetLanguage(
            ref LangInfo aOutLanguag, int aLanguageIndex );


        // Status Handlers
        [return: MarshalAs( UnmanagedType.I1 )] internal delegate bool StatusHandler_DoGetSelection( [MarshalAs( UnmanagedType.BStr )] ref string aOutputValue, [MarshalAs( UnmanagedType.I1 )] bool withDetails );

        /// <summary>
        /// Input is passed by reference as a BStr; the callee reads the value from it.
        /// </summary>
        internal delegate void StatusHandler_DoSetSelection( [MarshalAs( UnmanagedType.BStr )] ref string aInputValue );

        /// <summary>
        /// Output travels through the ref BStr: the string the callback leaves there is marshalled
        /// back as a new BSTR, and the one-byte boolean result is returned separately.
        /// </summary>
        [return: MarshalAs( UnmanagedType.I1 )] internal delegate bool StatusHandler_DoGetPens( [MarshalAs( UnmanagedType.BStr )] ref string aOutputValue );

        /// <summary>
        /// Same ref-BStr output pattern as DoGetPens.
        /// </summary>
        [return: MarshalAs( UnmanagedType.I1 )] internal delegate bool StatusHandler_DoGetAddonInfo( [MarshalAs( UnmanagedType.BStr )] ref string aOutputValue );

        /// <summary>
        /// Same ref-BStr output pattern, with a one-byte boolean result.
        /// </summary>
        [return: MarshalAs( UnmanagedType.I1 )] internal delegate bool StatusHandler_DoGetLocalizationInfo( [MarshalAs( UnmanagedType.BStr )] ref string aOutputValue );

        /// <summary>
        /// Takes and returns nothing; LocalizationManager_ReloadLocalizations is the
        /// managed-to-native import with a similar name.
        /// </summary>
        internal delegate void StatusHandler_ReloadLocalizations();

        // Custom Data Handler
        [return: MarshalAs( UnmanagedType.I1 )] internal delegate bool CustomDataHandler_HandleProjectData
            ( int aRequestCB, [MarshalAs( UnmanagedType.LPWStr )] string aType, [MarshalAs( UnmanagedType.LPWStr )] string aModule, [MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 4 )] byte[] aDataToSet, int aDataLength );

        /// <summary>
        /// Same signature as CustomDataHandler_HandleProjectData. SizeParamIndex = 4 points at
        /// aDataLength (zero-based: aRequestCB, aType, aModule, aDataToSet, aDataLength), so for
        /// aDataLength 16 the marshaller builds a 16-byte managed array copied from the native
        /// buffer; changes to that array are not copied back.
        /// </summary>
        [return: MarshalAs( UnmanagedType.I1 )] internal delegate bool CustomDataHandler_HandleAddonData
            ( int aRequestCB, [MarshalAs( UnmanagedType.LPWStr )] string aType, [MarshalAs( UnmanagedType.LPWStr )] string aModule, [MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 4 )] byte[] aDataToSet, int aDataLength );


        // LangInfo //
        [StructLayout( LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode )]
        internal struct LangInfo
        {
            /// <summary>
            /// ByValTStr with SizeConst = 3 reserves three characters including the terminator, so
            /// at most two visible characters fit; longer values are truncated.
            /// </summary>
            [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 3 )] public string iShortCode;

            /// <summary>
            /// Six characters including the terminator, so at most five visible characters fit.
            /// </summary>
            [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 6 )] public string iFullCode;

            /// <summary>
            /// Sixty-four UTF-16 characters including the terminator, 128 bytes, at offset 18 after
            /// the 6-byte and 12-byte codes.
            /// </summary>
            [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 64 )] public string iDisplayName;

            /// <summary>
            /// Pack = 1 places this int at byte offset 146 with no padding (6 + 12 + 128); default
            /// packing would move it to 148 and shift every later field away from a packed native
            /// layout.
            /// </summary>
            public int iWindowsId;

            /// <summary>
            /// Thirty-two characters including the terminator, 64 bytes at offset 150, which brings
            /// the struct to 214 bytes.
            /// </summary>
            [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 32 )] public string iOSXId;
        }

		// Progress Window
		internal delegate int ProgressWindowHandler_HandleCommand(ProgressWindowInfo aWindow, int aCommand);

		/// <summary>
		/// Pack = 1 with sequential layout makes this struct a flat run of five function pointers
		/// in the declared order List, Delete, GetInfo, SetInfo, Features; reordering the fields
		/// changes which callback the native side calls.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)] internal struct TBeamHandler_CB { internal IBeamHandler_ListBeams List; internal IBeamHandler_DeleteBeams Delete; internal IBeamHandler_GetBeamInfo GetInfo; internal IBeamHandler_SetBeamInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// Filled by managed code and read back through the out parameter, so the delegates placed
		/// in the struct must be kept referenced by the caller after this returns.
		/// </summary>
		internal delegate void ElementHandler_GetBeamHandler(out TBeamHandler_CB aCB);

		/// <summary>
		/// The five delegate fields marshal as five function pointers, 40 bytes in a 64-bit process
		/// and 20 in a 32-bit one; Pack = 1 adds no padding because every field is pointer-sized.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, Pack = 1)] internal struct TColumnHandler_CB { internal IColumnHandler_ListColumns List; internal IColumnHandler_DeleteColumns Delete; internal IColumnHandler_GetColumnInfo GetInfo; internal IColumnHandler_SetColumnInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// The out struct is marshalled back to native code when the delegate returns, turning each
		/// delegate field into a function pointer; a field left null becomes a zero pointer.
		/// </summary>
		internal delegate void ElementHandler_GetColumnHandler(out TColumnHandler_CB aCB);

		/// <summary>
		/// Door slots keep the same List, Delete, GetInfo, SetInfo, Features order as the beam
		/// struct.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, Pack = 1)] internal struct TDoorHandler_CB { internal IDoorHandler_ListDoors List; internal IDoorHandler_DeleteDoors Delete; internal IDoorHandler_GetDoorInfo GetInfo; internal IDoorHandler_SetDoorInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// Filled through the out parameter like the other getters, so its delegates need the same
		/// lasting references.
		/// </summary>
		internal delegate void ElementHandler_GetDoorHandler(out TDoorHandler_CB aCB);

		/// <summary>
		/// The Features slot uses the one IElementHandler_GetFeatures type in every element struct,
		/// so a single feature delegate instance can sit in several structs.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)] internal struct TLampHandler_CB { internal ILampHandler_ListLamps List; internal ILampHandler_DeleteLamps Delete; internal ILampHandler_GetLampInfo GetInfo; internal ILampHandler_SetLampInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// Out getter for the lamp struct.
		/// </summary>
		internal delegate void ElementHandler_GetLampHandler(out TLampHandler_CB aCB);

		/// <summary>
		/// Object slots follow the shared five-slot order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)] internal struct TObjectHandler_CB { internal IObjectHandler_ListObjects List; internal IObjectHandler_DeleteObjects Delete; internal IObjectHandler_GetObjectInfo GetInfo; internal IObjectHandler_SetObjectInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// Out getter for the object struct.
		/// </summary>
		internal delegate void ElementHandler_GetObjectHandler(out TObjectHandler_CB aCB);

		/// <summary>
		/// Opening slots follow the shared five-slot order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)] internal struct TOpeningHandler_CB { internal IOpeningHandler_ListOpenings List; internal IOpeningHandler_DeleteOpenings Delete; internal IOpeningHandler_GetOpeningInfo GetInfo; internal IOpeningHandler_SetOpeningInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// Out getter for the opening struct.
		/// </summary>
		internal delegate void ElementHandler_GetOpeningHandler(out TOpeningHandler_CB aCB);

		/// <summary>
		/// Roof slots follow the shared five-slot order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)] internal struct TRoofHandler_CB { internal IRoofHandler_ListRoofs List; internal IRoofHandler_DeleteRoofs Delete; internal IRoofHandler_GetRoofInfo GetInfo; internal IRoofHandler_SetRoofInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// Out getter for the roof struct.
		/// </summary>
		internal delegate void ElementHandler_GetRoofHandler(out TRoofHandler_CB aCB);

		/// <summary>
		/// Shell slots follow the shared five-slot order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)] internal struct TShellHandler_CB { internal IShellHandler_ListShells List; internal IShellHandler_DeleteShells Delete; internal IShellHandler_GetShellInfo GetInfo; internal IShellHandler_SetShellInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// Out getter for the shell struct.
		/// </summary>
		internal delegate void ElementHandler_GetShellHandler(out TShellHandler_CB aCB);

		/// <summary>
		/// Skylight slots follow the shared five-slot order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)] internal struct TSkylightHandler_CB { internal ISkylightHandler_ListSkylights List; internal ISkylightHandler_DeleteSkylights Delete; internal ISkylightHandler_GetSkylightInfo GetInfo; internal ISkylightHandler_SetSkylightInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// Out getter for the skylight struct.
		/// </summary>
		internal delegate void ElementHandler_GetSkylightHandler(out TSkylightHandler_CB aCB);

		/// <summary>
		/// Slab slots follow the shared five-slot order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)] internal struct TSlabHandler_CB { internal ISlabHandler_ListSlabs List; internal ISlabHandler_DeleteSlabs Delete; internal ISlabHandler_GetSlabInfo GetInfo; internal ISlabHandler_SetSlabInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// Out getter for the slab struct.
		/// </summary>
		internal delegate void ElementHandler_GetSlabHandler(out TSlabHandler_CB aCB);

		/// <summary>
		/// Wall slots follow the shared five-slot order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)] internal struct TWallHandler_CB { internal IWallHandler_ListWalls List; internal IWallHandler_DeleteWalls Delete; internal IWallHandler_GetWallInfo GetInfo; internal IWallHandler_SetWallInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// Out getter for the wall struct.
		/// </summary>
		internal delegate void ElementHandler_GetWallHandler(out TWallHandler_CB aCB);

		/// <summary>
		/// Window slots follow the shared five-slot order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)] internal struct TWindowHandler_CB { internal IWindowHandler_ListWindows List; internal IWindowHandler_DeleteWindows Delete; internal IWindowHandler_GetWindowInfo GetInfo; internal IWindowHandler_SetWindowInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// Out getter for the window struct.
		/// </summary>
		internal delegate void ElementHandler_GetWindowHandler(out TWindowHandler_CB aCB);

		/// <summary>
		/// Zone slots follow the shared five-slot order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)] internal struct TZoneHandler_CB { internal IZoneHandler_ListZones List; internal IZoneHandler_DeleteZones Delete; internal IZoneHandler_GetZoneInfo GetInfo; internal IZoneHandler_SetZoneInfo SetInfo; internal IElementHandler_GetFeatures Features; }
		/// <summary>
		/// Out getter for the zone struct, the last of the thirteen that
		/// AddonBase_RegisterElementHandler takes.
		/// </summary>
		internal delegate void ElementHandler_GetZoneHandler(out TZoneHandler_CB aCB);

		/// <summary>
		/// No MarshalAs on the return, so the bool crosses as the default four-byte value.
		/// </summary>
		internal delegate bool ElementHandler_HandleRequest( IntPtr aElementHandler, IntPtr aRequest, int aRequestId );
		/// <summary>
		/// aType selects the element kind as an int, so one delete callback covers all kinds,
		/// beside the per-kind Delete slots in the handler structs.
		/// </summary>
		internal delegate void ElementHandler_DeleteElements( int aType, IntPtr aConstStringVectorIds );
		/// <summary>
		/// List counterpart of ElementHandler_DeleteElements with the same int kind selector.
		/// </summary>
		internal delegate void ElementHandler_ListElements( int aType, IntPtr aStringVectorIds );
		
        // AttributeHandler

		internal delegate int AttributeHandler_HandleAttribute( int aAttributeType, [MarshalAs(UnmanagedType.LPStr)] string attributeId, int aProperties, [MarshalAs(UnmanagedType.BStr)] ref string aSerialziedJson );
		/// <summary>
		/// Batch form of HandleAttribute with no attribute id; the ref BStr JSON is copied in and
		/// back out, so the string the callback leaves in it goes back to native code.
		/// </summary>
		internal delegate int AttributeHandler_HandleAttributes( int attributeType, int aProperties, [MarshalAs(UnmanagedType.BStr)] ref string aSerialziedJson );
		/// <summary>
		/// Takes no arguments; the int result goes straight to the native caller.
		/// </summary>
		internal delegate int AttributeHandler_GetSupportedAttributes();
		/// <summary>
		/// Here the JSON arrives as a wide LPWStr and the attribute id as a narrow LPStr, so the
		/// two strings cross with different encodings.
		/// </summary>
		internal delegate int AttributeHandler_HandleSetAttribute( int attributeType, [MarshalAs(UnmanagedType.LPStr)] string attributeId, [MarshalAs(UnmanagedType.LPWStr)] string aSerialziedJson );
		/// <summary>
		/// aOutUserData is a raw pointer supplied by the native caller; the int result is returned
		/// directly.
		/// </summary>
		internal delegate int AttributeHandler_GetAttributeUserData( int attributeType, [MarshalAs(UnmanagedType.LPStr)] string attributeId, IntPtr aOutUserData );
		/// <summary>
		/// Same shape as GetAttributeUserData, with the user data pointer named as an input rather
		/// than an output.
		/// </summary>
		internal delegate int AttributeHandler_SetAttributeUserData(int attributeType, [MarshalAs(UnmanagedType.LPStr)] string attributeId, IntPtr aUserData);
    }
}
