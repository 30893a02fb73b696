// Stand-in for the maker's native core SolveRia_Common_Calralia: declarations shared by its
// sources (string helpers, config, the add-in object that is also the loopback HTTP server).
// The exported functions follow the P/Invoke declarations in MelroBex/SolveriaCommon.cs.
// See README.
#pragma once
#include <atomic>
#include <condition_variable>
#include <mutex>
#include <string>
#include <thread>

#define API extern "C" __attribute__((visibility("default")))

// Strings: LPWStr = UTF-16 (char16_t*), LPStr = UTF-8; a BStr is a malloc'd block
// [int32 byte length][UTF-16 chars][u16 0], handed over as the pointer just past the length.
std::string utf8(const char16_t* s);
std::u16string utf16(const std::string& s);
char16_t* bstr(const std::string& s);
std::string takeBStr(char16_t* b); // reads a BStr filled in by managed code and frees it

std::string configGet(const std::string& key, const std::string& def = "");
bool configSet(const std::string& key, const std::string& value);
std::string currentLanguage();
void reloadLocalizations();

// MelroBex.BTVersion as AddonBase_Create receives it (by value)
struct BTVersion { int major, minor, build; const char* assemblyDate; };

struct Request { std::string method, uri, body; }; // what HTTPRequest_* read

struct AddonBase
{
    std::string software, brand, serverAddress;
    bool hideOnClose = false;
    void (*processFilesOfDirectory)(const char16_t* path, int completableId) = nullptr;
    void (*reloadLocalizations)() = nullptr;
    int (*handleAttribute)(int type, const char* id, int properties, char16_t** json) = nullptr;
    int (*handleSetAttribute)(int type, const char* id, const char16_t* json) = nullptr;
    int (*handleAttributes)(int type, int properties, char16_t** json) = nullptr;
    int (*getAttributeUserData)(int type, const char* id, void* userData) = nullptr;
    int (*setAttributeUserData)(int type, const char* id, void* userData) = nullptr;
    int (*elementRequest)(void* handler, void* request, int completableId) = nullptr; // 4-byte bool
    bool (*handleProjectData)(int completableId, const char16_t* type, const char16_t* module,
                              const unsigned char* data, int length) = nullptr;

    std::mutex mutex; // guards the window state
    bool windowShown = false;
    std::string page;

    int port = 0, listenFd = -1;
    std::thread acceptThread;
    std::atomic<bool> stopping{false};
    std::mutex connMutex;
    std::condition_variable connCv;
    int connections = 0;
};

bool stopServer(AddonBase* a); // false when connections are still busy after a grace period

struct SolveriaUserData;
API SolveriaUserData* SolveriaUserData_Create();
API void SolveriaUserData_Delete(SolveriaUserData* u);
API int SolveriaUserData_ReadFromMemory(SolveriaUserData* u, const char* data, int length);
API int SolveriaUserData_Serialize(SolveriaUserData* u, char* buffer, int length);
API char* SolveriaUserData_GetLastParseErrorMsg(SolveriaUserData* u);
