// Stand-in for the maker's native core SolveRia_Common_Calralia: the add-in object and its
// registered callbacks, the config file (key=value), localization from the string files
// <folder of this .so>/lang/<code>.txt, the catalogue window (only recorded and printed),
// DecorateIfcExport (a plain copy with a comment line) and the string helpers. See README.
#include "common.h"
#include <dlfcn.h>
#include <cstdint>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <filesystem>
#include <fstream>
#include <map>

namespace fs = std::filesystem;

// ---- strings ----

std::string utf8(const char16_t* s)
{
    std::string o;
    for (; s && *s; ++s)
    {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        if (c < 0x80) o += char(c);
        else if (c < 0x800) o += { char(0xC0 | c >> 6), char(0x80 | (c & 63)) };
        else if (c < 0x10000) o += { char(0xE0 | c >> 12), char(0x80 | (c >> 6 & 63)), char(0x80 | (c & 63)) };
        else o += { char(0xF0 | c >> 18), char(0x80 | (c >> 12 & 63)), char(0x80 | (c >> 6 & 63)), char(0x80 | (c & 63)) };
    }
    return o;
}

std::u16string utf16(const std::string& s)
{
    std::u16string o;
    for (size_t i = 0; i < s.size();)
    {
        unsigned char b = s[i];
        int n = b < 0x80 ? 0 : b >= 0xF0 ? 3 : b >= 0xE0 ? 2 : b >= 0xC0 ? 1 : -1;
        uint32_t c = n < 0 ? 0xFFFD : n == 0 ? b : b & (0x3F >> n);
        for (int k = 1; k <= n; ++k)
            c = i + k < s.size() ? c << 6 | (s[i + k] & 63) : 0xFFFD;
        i += n < 0 ? 1 : n + 1;
        if (c >= 0x10000) o += { char16_t(0xD800 + ((c - 0x10000) >> 10)), char16_t(0xDC00 + (c & 0x3FF)) };
        else o += char16_t(c);
    }
    return o;
}

char16_t* bstr(const std::string& s)
{
    std::u16string w = utf16(s);
    int32_t bytes = int32_t(w.size() * 2);
    char* block = (char*)malloc(4 + bytes + 2);
    memcpy(block, &bytes, 4);
    memcpy(block + 4, w.c_str(), bytes + 2);
    return (char16_t*)(block + 4);
}

std::string takeBStr(char16_t* b)
{
    if (!b) return "";
    std::string s = utf8(b);
    free((char*)b - 4);
    return s;
}

static std::string trim(const std::string& s)
{
    size_t a = s.find_first_not_of(" \t\r\n"), e = s.find_last_not_of(" \t\r\n");
    return a == std::string::npos ? "" : s.substr(a, e - a + 1);
}

// Reads "Key=Value" lines ('#' comments); calls f(key, value) for each.
template <class F> static void readKeyValues(const fs::path& file, F f)
{
    std::ifstream in(file);
    std::string line;
    for (bool first = true; std::getline(in, line); first = false)
    {
        if (first && line.compare(0, 3, "\xEF\xBB\xBF") == 0) line.erase(0, 3);
        if (!line.empty() && line.back() == '\r') line.pop_back();
        size_t eq = line.find('=');
        if (trim(line).empty() || trim(line)[0] == '#' || eq == std::string::npos) continue;
        f(trim(line.substr(0, eq)), line.substr(eq + 1));
    }
}

// ---- config ----

static std::mutex cfgMutex;
static std::string cfgFile;
static std::map<std::string, std::string> cfg;
struct Config { int unused; };

std::string configGet(const std::string& key, const std::string& def)
{
    std::lock_guard<std::mutex> l(cfgMutex);
    auto it = cfg.find(key);
    return it == cfg.end() ? def : it->second;
}

bool configSet(const std::string& key, const std::string& value)
{
    std::lock_guard<std::mutex> l(cfgMutex);
    if (cfgFile.empty()) return false;
    cfg[key] = value;
    std::ifstream in(cfgFile);
    std::string text, line;
    bool written = false;
    while (std::getline(in, line))
    {
        size_t eq = line.find('=');
        bool same = eq != std::string::npos && trim(line)[0] != '#' && trim(line.substr(0, eq)) == key;
        if (same && written) continue;
        text += same ? key + "=" + value : line;
        text += "\n";
        written |= same;
    }
    in.close();
    if (!written) text += key + "=" + value + "\n";
    std::error_code ec;
    if (fs::path(cfgFile).has_parent_path()) fs::create_directories(fs::path(cfgFile).parent_path(), ec);
    std::ofstream out(cfgFile, std::ios::trunc);
    out << text;
    return bool(out.flush());
}

API void Config_Initialize(const char16_t* file)
{
    std::lock_guard<std::mutex> l(cfgMutex);
    cfgFile = utf8(file);
    cfg.clear();
    readKeyValues(cfgFile, [](const std::string& k, const std::string& v) { cfg[k] = trim(v); });
}

API Config* Config_Create() { return new Config(); }
API void Config_Delete(Config* c) { delete c; }
API char16_t* Config_GetProperty(Config*, const char16_t* name) { return bstr(configGet(utf8(name))); }
API bool Config_SetProperty(Config*, const char16_t* name, const char16_t* value) { return configSet(utf8(name), utf8(value)); }

API bool Config_GetBoolProperty(Config*, const char16_t* name, bool def)
{
    std::string v = configGet(utf8(name));
    for (char& c : v) c = char(tolower(c));
    if (v == "true" || v == "1" || v == "yes") return true;
    if (v == "false" || v == "0" || v == "no") return false;
    return def;
}

// ---- localization ----

static std::mutex locMutex;
static std::map<std::string, std::map<std::string, std::string>> strings; // language -> key -> text

static fs::path langFolder()
{
    Dl_info info{};
    dladdr((void*)&langFolder, &info);
    return fs::path(info.dli_fname ? info.dli_fname : ".").parent_path() / "lang";
}

static const std::map<std::string, std::string>& table(const std::string& lang) // locMutex held
{
    auto it = strings.find(lang);
    if (it != strings.end()) return it->second;
    auto& t = strings[lang];
    readKeyValues(langFolder() / (lang + ".txt"), [&t](const std::string& k, std::string v)
    {
        for (size_t p; (p = v.find("\\n")) != std::string::npos;) v.replace(p, 2, "\n");
        t[k] = v;
    });
    return t;
}

std::string currentLanguage()
{
    std::string lang = configGet("Language", "en");
    return lang.empty() ? "en" : lang;
}

void reloadLocalizations()
{
    std::lock_guard<std::mutex> l(locMutex);
    strings.clear();
}

API char16_t* LocalizationManager_GetCode(const char* key)
{
    std::lock_guard<std::mutex> l(locMutex);
    for (const std::string& lang : { currentLanguage(), std::string("en") })
    {
        auto& t = table(lang);
        auto it = t.find(key ? key : "");
        if (it != t.end()) return bstr(it->second);
    }
    return bstr(key ? key : "");
}

#pragma pack(push, 1)
struct LangInfo { char16_t shortCode[3], fullCode[6], displayName[64]; int windowsId; char16_t osxId[32]; };
#pragma pack(pop)

static void copyTo(char16_t* dst, size_t n, const std::string& s)
{
    std::u16string w = utf16(s).substr(0, n - 1);
    memcpy(dst, w.c_str(), (w.size() + 1) * 2);
}

API void LocalizationManager_GetLang(LangInfo* info, const char16_t*) // the current language
{
    struct Lang { const char *code, *full, *name; int lcid; };
    static const Lang langs[] = { { "en", "en-US", "English", 1033 }, { "cs", "cs-CZ", "Čeština", 1029 },
        { "sk", "sk-SK", "Slovenčina", 1051 } };
    std::string code = currentLanguage().substr(0, 2);
    Lang l = { code.c_str(), code.c_str(), code.c_str(), 0 };
    for (const Lang& k : langs) if (code == k.code) l = k;
    memset(info, 0, sizeof(LangInfo));
    copyTo(info->shortCode, 3, l.code);
    copyTo(info->fullCode, 6, l.full);
    copyTo(info->displayName, 64, l.name);
    info->windowsId = l.lcid;
    copyTo(info->osxId, 32, l.code);
}

// ---- the add-in object ----

API AddonBase* AddonBase_Create(bool, bool, int, BTVersion, void*, void*,
    void (*processFilesOfDirectory)(const char16_t*, int), void*, void*, void*, void*, void*, void*, void*, void*)
{
    AddonBase* a = new AddonBase();
    a->processFilesOfDirectory = processFilesOfDirectory;
    return a;
}

API void AddonBase_Delete(AddonBase* a)
{
    if (stopServer(a)) delete a; // else a connection still runs a callback: the object is left alive
}

API void AddonBase_InitAddon(AddonBase* a, void*, const char* software, const char* brand, const char* address, bool hideOnClose)
{
    a->software = software ? software : "";
    a->brand = brand ? brand : "";
    a->serverAddress = address ? address : "";
    a->hideOnClose = hideOnClose;
}

API void AddonBase_RegisterStatusHandler(AddonBase* a, void*, void*, void*, void*, void*, void (*reload)())
{
    a->reloadLocalizations = reload;
}

API void AddonBase_RegisterAttributeHandler(AddonBase* a, int (*handleAttribute)(int, const char*, int, char16_t**),
    int (*handleSetAttribute)(int, const char*, const char16_t*), int (*handleAttributes)(int, int, char16_t**),
    void*, int (*getUserData)(int, const char*, void*), int (*setUserData)(int, const char*, void*))
{
    a->handleAttribute = handleAttribute;
    a->handleSetAttribute = handleSetAttribute;
    a->handleAttributes = handleAttributes;
    a->getAttributeUserData = getUserData;
    a->setAttributeUserData = setUserData;
}

API void AddonBase_RegisterElementHandler(AddonBase* a, void*, void*, void*, void*, void*, void*, void*, void*,
    void*, void*, void*, void*, void*, void*, void*, int (*request)(void*, void*, int))
{
    a->elementRequest = request;
}

API void AddonBase_RegisterCustomDataHandler(AddonBase* a,
    bool (*projectData)(int, const char16_t*, const char16_t*, const unsigned char*, int), void*)
{
    a->handleProjectData = projectData;
}

// ---- the catalogue window (a renderer: only recorded and printed) ----

static void windowEvent(AddonBase* a, const char* shown, const std::string* page)
{
    std::lock_guard<std::mutex> l(a->mutex);
    if (shown) a->windowShown = shown[0] == 's';
    if (page) a->page = *page;
    if (shown) printf("catalogue window: %s\n", shown);
    else printf("catalogue window: page '%s'\n", page->c_str());
    fflush(stdout);
}

API void AddonBase_ShowCefWindow(AddonBase* a) { windowEvent(a, "shown", nullptr); }
API void AddonBase_CloseCefWindow(AddonBase* a) { windowEvent(a, "closed", nullptr); }
API void AddonBase_ExecuteAddonCustomCommand(AddonBase* a, const char16_t* command)
{
    std::string page = utf8(command);
    windowEvent(a, nullptr, &page);
}

// ---- IFC export decoration (plain stand-in) ----

API char16_t* AddonBase_DecorateIfcExport(AddonBase*, const char16_t* path, const char16_t*, bool deleteInputFile)
{
    std::string in = utf8(path), out = in;
    if (out.size() >= 4 && strcasecmp(out.c_str() + out.size() - 4, ".ifc") == 0) out.resize(out.size() - 4);
    out += "_decorated.ifc";
    std::ifstream src(in, std::ios::binary);
    if (!src) { fprintf(stderr, "native core: cannot read %s\n", in.c_str()); return bstr(""); }
    std::string first;
    std::getline(src, first);
    std::ofstream dst(out, std::ios::binary | std::ios::trunc);
    dst << first << "\n/* decorated by Calralia */\n" << src.rdbuf();
    if (!dst.flush()) { fprintf(stderr, "native core: cannot write %s\n", out.c_str()); return bstr(""); }
    src.close();
    if (deleteInputFile) std::remove(in.c_str());
    return bstr(out);
}
