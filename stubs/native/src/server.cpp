// Stand-in for the maker's native core SolveRia_Common_Calralia: the add-in's loopback HTTP server
// (127.0.0.1 only, a thread per connection, HTTP/1.1 with Content-Length, Connection: close) that
// stands in for the catalogue page talking to the add-in, its routes (/status, /download,
// /language, /elements, /attributes, /projectdata), the pending completions answered by
// CompleteHTTPRequest / CompleteCallback_*, and the HTTPRequest_* accessors. See README.
#include "common.h"
#include <arpa/inet.h>
#include <netinet/in.h>
#include <sys/socket.h>
#include <unistd.h>
#include <algorithm>
#include <cerrno>
#include <chrono>
#include <cstdio>
#include <cstring>
#include <filesystem>
#include <functional>
#include <map>
#include <memory>
#include <sstream>
#include <vector>

namespace {

// ---- pending completions: id -> the answer a connection thread waits for ----

struct Pending
{
    std::mutex m;
    std::condition_variable cv;
    bool done = false, abandoned = false;
    int code = 0;
    std::string body, type, reason;
    std::shared_ptr<Request> request; // kept alive while managed code may still read it
};

std::mutex pendingMutex;
std::map<int, std::shared_ptr<Pending>> pending;
std::atomic<int> nextId{1};

void complete(int id, int code, std::string body, const char* type = nullptr, const char* reason = nullptr)
{
    std::shared_ptr<Pending> p;
    {
        std::lock_guard<std::mutex> l(pendingMutex);
        auto it = pending.find(id);
        if (it == pending.end()) return;
        p = it->second;
    }
    bool abandoned;
    {
        std::lock_guard<std::mutex> l(p->m);
        if (p->done) return;
        p->done = true;
        p->code = code;
        p->body = std::move(body);
        p->type = type ? type : "";
        p->reason = reason ? reason : "";
        abandoned = p->abandoned;
    }
    p->cv.notify_all();
    if (abandoned)
    {
        std::lock_guard<std::mutex> l(pendingMutex);
        pending.erase(id);
    }
}

struct Response { int code; std::string body, type = "text/plain; charset=utf-8", reason; };

// Registers a completion id, runs call(id) (false: the callee won't answer), waits up to 120 s.
// Returns the completed entry, or nullptr with err set.
std::shared_ptr<Pending> callAndWait(const std::function<bool(int)>& call, Response& err,
                                     std::shared_ptr<Request> request = nullptr)
{
    auto p = std::make_shared<Pending>();
    p->request = request;
    int id = nextId++;
    {
        std::lock_guard<std::mutex> l(pendingMutex);
        pending[id] = p;
    }
    bool handled = call(id);
    std::unique_lock<std::mutex> l(p->m);
    bool done = handled ? p->cv.wait_for(l, std::chrono::seconds(120), [&] { return p->done; }) : p->done;
    p->abandoned = !done && handled;
    l.unlock();
    if (!p->abandoned)
    {
        std::lock_guard<std::mutex> g(pendingMutex);
        pending.erase(id);
    }
    if (!done) err = handled ? Response{ 504, "no answer from the add-in within 120 s\n" }
                             : Response{ 500, "not handled by the add-in\n" };
    return done ? p : nullptr;
}

// ---- HTTP ----

std::string lower(std::string s)
{
    for (char& c : s) c = char(tolower(c));
    return s;
}

std::string decode(const std::string& s) // percent-decoding of a path segment
{
    std::string o;
    for (size_t i = 0; i < s.size(); ++i)
        if (s[i] == '%' && i + 2 < s.size() && isxdigit(s[i + 1]) && isxdigit(s[i + 2]))
            o += char(std::stoi(s.substr(i + 1, 2), nullptr, 16)), i += 2;
        else o += s[i];
    return o;
}

std::string json(const std::string& s)
{
    std::string o = "\"";
    for (unsigned char c : s)
        if (c == '"' || c == '\\') o += { '\\', char(c) };
        else if (c < 0x20) { char b[8]; snprintf(b, sizeof b, "\\u%04x", c); o += b; }
        else o += char(c);
    return o + "\"";
}

int queryInt(const std::string& query, const std::string& name, int def)
{
    std::istringstream q(query);
    std::string item;
    while (std::getline(q, item, '&'))
        if (item.compare(0, name.size() + 1, name + "=") == 0) return atoi(item.c_str() + name.size() + 1);
    return def;
}

bool readRequest(int fd, Request& r)
{
    std::string buf;
    char tmp[8192];
    size_t end;
    while ((end = buf.find("\r\n\r\n")) == std::string::npos)
    {
        ssize_t n = recv(fd, tmp, sizeof tmp, 0);
        if (n <= 0 || buf.size() > (1 << 20)) return false;
        buf.append(tmp, n);
    }
    std::istringstream head(buf.substr(0, end));
    std::string line;
    std::getline(head, line);
    std::istringstream(line) >> r.method >> r.uri;
    size_t length = 0;
    while (std::getline(head, line))
    {
        size_t colon = line.find(':');
        std::string name = lower(line.substr(0, colon)), value = colon == std::string::npos ? "" : line.substr(colon + 1);
        if (name == "content-length") length = strtoul(value.c_str(), nullptr, 10);
        if (name == "expect" && lower(value).find("100-continue") != std::string::npos)
            send(fd, "HTTP/1.1 100 Continue\r\n\r\n", 25, MSG_NOSIGNAL);
    }
    r.body = buf.substr(end + 4);
    while (r.body.size() < length)
    {
        ssize_t n = recv(fd, tmp, sizeof tmp, 0);
        if (n <= 0) return false;
        r.body.append(tmp, n);
    }
    r.body.resize(length);
    return !r.method.empty() && !r.uri.empty();
}

void sendResponse(int fd, const Response& res)
{
    static const std::map<int, const char*> reasons = { { 200, "OK" }, { 400, "Bad Request" }, { 404, "Not Found" },
        { 405, "Method Not Allowed" }, { 500, "Internal Server Error" }, { 503, "Service Unavailable" }, { 504, "Gateway Timeout" } };
    auto it = reasons.find(res.code);
    std::string reason = !res.reason.empty() ? res.reason : it != reasons.end() ? it->second : "Status";
    std::string out = "HTTP/1.1 " + std::to_string(res.code) + " " + reason + "\r\nContent-Type: " +
        (res.type.empty() ? "application/octet-stream" : res.type) + "\r\nContent-Length: " +
        std::to_string(res.body.size()) + "\r\nConnection: close\r\n\r\n" + res.body;
    for (size_t sent = 0; sent < out.size();)
    {
        ssize_t n = send(fd, out.data() + sent, out.size() - sent, MSG_NOSIGNAL);
        if (n <= 0) break;
        sent += n;
    }
}

// ---- routes ----

const Response notFound{ 404, "not found\n" }, notAllowed{ 405, "method not allowed\n" },
    noHandler{ 503, "no handler registered\n" };

// A handler's result code (0 = done, 404 = not found, else failed) and its answer (may be "").
Response fromCode(int code, const std::string& answer, const char* type)
{
    int status = code == 0 ? 200 : code == 404 ? 404 : 500;
    if (answer.empty()) return { status, code == 0 ? "ok\n" : "the add-in answered " + std::to_string(code) + "\n" };
    return { status, answer, type };
}

Response attributes(AddonBase* a, const std::string& method, const std::vector<std::string>& seg,
                    const std::string& query, const std::string& body)
{
    static const char* const types[] = { "material", "object", "sandwich", "story" }; // = MelroBex.Handlers.AttributeType
    int type = -1;
    for (int i = 0; i < 4; ++i)
        if (seg[1] == types[i]) type = i;
    if (type < 0) return { 404, "unknown attribute type\n" };
    if (!a->handleAttribute) return noHandler;
    int properties = queryInt(query, "properties", -1);
    const char* id = seg.size() > 2 ? seg[2].c_str() : nullptr;
    char16_t* out = nullptr;
    if (seg.size() == 2 && method == "GET")
    {
        int rc = a->handleAttributes(type, properties, &out);
        return fromCode(rc, takeBStr(out), "application/json");
    }
    if (seg.size() == 3 && method == "GET")
    {
        int rc = a->handleAttribute(type, id, properties, &out);
        return fromCode(rc, takeBStr(out), "application/json");
    }
    if (seg.size() == 3 && method == "PUT")
        return fromCode(a->handleSetAttribute(type, id, utf16(body).c_str()), "", nullptr);
    if (seg.size() != 4) return notAllowed;
    SolveriaUserData* ud = SolveriaUserData_Create();
    Response res = notAllowed;
    if (method == "GET")
    {
        int rc = a->getAttributeUserData(type, id, ud);
        std::string xml(SolveriaUserData_Serialize(ud, nullptr, 0), '\0');
        SolveriaUserData_Serialize(ud, &xml[0], int(xml.size()));
        res = fromCode(rc, rc == 0 ? xml : "", "application/xml");
    }
    else if (method == "PUT")
    {
        if (SolveriaUserData_ReadFromMemory(ud, body.data(), int(body.size())) != 0)
        {
            char* msg = SolveriaUserData_GetLastParseErrorMsg(ud);
            res = { 400, std::string("bad user data XML: ") + msg + "\n" };
            free(msg);
        }
        else res = fromCode(a->setAttributeUserData(type, id, ud), "", nullptr);
    }
    SolveriaUserData_Delete(ud);
    return res;
}

Response route(AddonBase* a, const std::shared_ptr<Request>& r)
{
    size_t q = r->uri.find('?');
    std::string path = r->uri.substr(0, q), query = q == std::string::npos ? "" : r->uri.substr(q + 1);
    const std::string& method = r->method;
    std::vector<std::string> seg;
    std::istringstream ps(path);
    for (std::string s; std::getline(ps, s, '/');)
        if (!s.empty()) seg.push_back(decode(s));
    size_t n = seg.size();
    if (n == 0) return notFound;
    Response err;

    if (path == "/status")
    {
        if (method != "GET") return notAllowed;
        std::lock_guard<std::mutex> l(a->mutex);
        return { 200, "{\"window\":" + json(a->windowShown ? "shown" : "closed") + ",\"page\":" + json(a->page) +
                      ",\"language\":" + json(currentLanguage()) + "}", "application/json" };
    }
    if (path == "/download")
    {
        if (method != "POST") return notAllowed;
        std::string folder = r->body;
        while (!folder.empty() && isspace((unsigned char)folder.back())) folder.pop_back();
        if (!std::filesystem::is_directory(folder)) return { 400, "not a folder: " + folder + "\n" };
        if (!a->processFilesOfDirectory) return noHandler;
        std::u16string w = utf16(folder);
        auto p = callAndWait([&](int id) { a->processFilesOfDirectory(w.c_str(), id); return true; }, err);
        if (!p) return err;
        return p->code == 0 ? Response{ 200, "imported\n" } : Response{ 500, "import failed (" + std::to_string(p->code) + ")\n" };
    }
    if (seg[0] == "language" && n == 2)
    {
        if (method != "POST") return notAllowed;
        if (!configSet("Language", seg[1])) return { 500, "no config file\n" };
        reloadLocalizations();
        if (a->reloadLocalizations) a->reloadLocalizations();
        return { 200, "{\"language\":" + json(seg[1]) + "}", "application/json" };
    }
    if (seg[0] == "elements" && (n == 2 || n == 3))
    {
        static const char* const kinds[] = { "wall", "slab", "roof", "object", "door", "window", "opening", "zone" };
        bool known = false;
        for (const char* k : kinds) known |= seg[1] == k;
        if (!known) return notFound;
        if (!a->elementRequest) return noHandler;
        auto p = callAndWait([&](int id) { return a->elementRequest(a, r.get(), id) != 0; }, err, r);
        return p ? Response{ p->code, p->body, p->type, p->reason } : err;
    }
    if (seg[0] == "attributes" && n >= 2 && n <= 4 && (n < 4 || seg[3] == "userdata"))
        return attributes(a, method, seg, query, r->body);
    if (seg[0] == "projectdata" && n == 3)
    {
        if (method != "GET" && method != "PUT") return notAllowed;
        if (!a->handleProjectData) return noHandler;
        std::u16string type = utf16(seg[1]), module = utf16(seg[2]);
        bool get = method == "GET";
        auto p = callAndWait([&](int id)
        {
            return a->handleProjectData(id, type.c_str(), module.c_str(),
                get ? nullptr : (const unsigned char*)r->body.data(), get ? 0 : int(r->body.size()));
        }, err);
        if (!p) return err;
        return get && p->code == 0 ? Response{ 200, p->body } : fromCode(p->code, "", nullptr);
    }
    return notFound;
}

void serve(AddonBase* a, int fd)
{
    auto r = std::make_shared<Request>();
    sendResponse(fd, readRequest(fd, *r) ? route(a, r) : Response{ 400, "bad request\n" });
    close(fd);
    std::lock_guard<std::mutex> l(a->connMutex);
    --a->connections;
    a->connCv.notify_all();
}

void acceptLoop(AddonBase* a)
{
    while (!a->stopping)
    {
        int fd = accept4(a->listenFd, nullptr, nullptr, SOCK_CLOEXEC);
        if (fd < 0)
        {
            if (errno == EINTR || errno == ECONNABORTED) continue;
            break;
        }
        std::lock_guard<std::mutex> l(a->connMutex);
        ++a->connections;
        std::thread(serve, a, fd).detach();
    }
}

} // namespace

API void AddonBase_InitServer(AddonBase* a, int port, int range)
{
    if (a->listenFd >= 0) return;
    int fd = socket(AF_INET, SOCK_STREAM | SOCK_CLOEXEC, 0), one = 1;
    setsockopt(fd, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    sockaddr_in sa{};
    sa.sin_family = AF_INET;
    sa.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    for (int p = port; p < port + std::max(range, 1) && !a->port; ++p)
    {
        sa.sin_port = htons(uint16_t(p));
        if (bind(fd, (sockaddr*)&sa, sizeof sa) == 0 && listen(fd, 64) == 0) a->port = p;
    }
    if (!a->port)
    {
        close(fd);
        fprintf(stderr, "native core: no free port in [%d, %d)\n", port, port + std::max(range, 1));
        return;
    }
    a->listenFd = fd;
    a->acceptThread = std::thread(acceptLoop, a);
    printf("native core: catalogue server on http://127.0.0.1:%d\n", a->port);
    fflush(stdout);
}

bool stopServer(AddonBase* a)
{
    if (a->listenFd < 0) return true;
    a->stopping = true;
    shutdown(a->listenFd, SHUT_RDWR); // wakes accept()
    a->acceptThread.join();
    close(a->listenFd);
    a->listenFd = -1;
    std::vector<int> ids;
    {
        std::lock_guard<std::mutex> l(pendingMutex);
        for (auto& p : pending) ids.push_back(p.first);
    }
    for (int id : ids) complete(id, 503, "the add-in is shutting down\n");
    std::unique_lock<std::mutex> l(a->connMutex);
    return a->connCv.wait_for(l, std::chrono::seconds(3), [&] { return a->connections == 0; });
}

API int HTTPServer_GetPort(AddonBase* a) { return a->port; }

API void CompleteHTTPRequest(int id, int httpCode, const char* data, int length, const char* contentType, const char* reason)
{
    complete(id, httpCode, std::string(data ? data : "", data ? length : 0), contentType, reason);
}

API void CompleteCallback_Int(int id, int code) { complete(id, code, ""); }
API void CompleteCallback_String(int id, int code, const char16_t* result) { complete(id, code, utf8(result)); }

API char16_t* HTTPRequest_GetMethod(Request* r) { return bstr(r->method); }
API char16_t* HTTPRequest_GetURI(Request* r) { return bstr(r->uri); }

API int HTTPRequest_GetBody(Request* r, char* buffer, int length)
{
    if (buffer) memcpy(buffer, r->body.data(), std::min<size_t>(std::max(length, 0), r->body.size()));
    return int(r->body.size());
}
