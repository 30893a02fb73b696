// Stand-in for the maker's native core SolveRia_Common_Calralia: element user data as XML, held in
// a TinyXML document (Debian's libtinyxml), read from and serialized to memory, with the unique
// properties and the property sets that the managed MelroBex.UserData classes walk. Format:
// <UserData><Properties><name>value</name>…</Properties><PropertySets><PropertySet name="…">
// <Property guid="…" name="…" description="…">value</Property>…</PropertySet></PropertySets></UserData>
// Serialization is compact (no indentation), so compact input is written back unchanged. See README.
#include "common.h"
#include <tinyxml.h>
#include <cstdlib>
#include <cstring>

struct SolveriaUserData
{
    TiXmlDocument doc;
    std::string error;
    SolveriaUserData() { reset(); }
    void reset()
    {
        doc.Clear();
        doc.LinkEndChild(new TiXmlElement("UserData"));
        child("Properties");
        child("PropertySets");
    }
    TiXmlElement* child(const char* name)
    {
        TiXmlElement* e = doc.RootElement()->FirstChildElement(name);
        return e ? e : (TiXmlElement*)doc.RootElement()->LinkEndChild(new TiXmlElement(name));
    }
};

struct XMLElementWrapper { TiXmlElement* e; }; // a SolveriaXMLProperties or SolveriaXMLPropertySets

static std::string escape(const std::string& s, bool attribute)
{
    std::string o;
    for (char c : s)
        if (c == '&') o += "&amp;";
        else if (c == '<') o += "&lt;";
        else if (c == '>') o += "&gt;";
        else if (c == '"' && attribute) o += "&quot;";
        else o += c;
    return o;
}

static void print(const TiXmlNode* n, std::string& o)
{
    if (const TiXmlText* t = n->ToText())
    {
        o += t->CDATA() ? "<![CDATA[" + t->ValueStr() + "]]>" : escape(t->ValueStr(), false);
        return;
    }
    if (n->ToComment()) { o += "<!--" + n->ValueStr() + "-->"; return; }
    const TiXmlElement* e = n->ToElement();
    if (!e) return;
    o += "<" + e->ValueStr();
    for (const TiXmlAttribute* a = e->FirstAttribute(); a; a = a->Next())
        o += " " + a->NameTStr() + "=\"" + escape(a->ValueStr(), true) + "\"";
    if (!e->FirstChild()) { o += "/>"; return; }
    o += ">";
    for (const TiXmlNode* c = e->FirstChild(); c; c = c->NextSibling()) print(c, o);
    o += "</" + e->ValueStr() + ">";
}

API SolveriaUserData* SolveriaUserData_Create() { return new SolveriaUserData(); }
API void SolveriaUserData_Delete(SolveriaUserData* u) { delete u; }

// 0 = read; else an error (SolveriaUserData_GetLastParseErrorMsg), the data stay as they were.
// Empty input reads as empty user data.
API int SolveriaUserData_ReadFromMemory(SolveriaUserData* u, const char* data, int length)
{
    std::string text(data ? data : "", data ? std::max(length, 0) : 0);
    if (text.find_first_not_of(" \t\r\n") == std::string::npos) { u->reset(); u->error.clear(); return 0; }
    TiXmlBase::SetCondenseWhiteSpace(false); // values are kept exactly
    TiXmlDocument d;
    d.Parse(text.c_str(), nullptr, TIXML_ENCODING_UTF8);
    if (d.Error())
    {
        u->error = std::string(d.ErrorDesc()) + " (line " + std::to_string(d.ErrorRow()) + ", column " +
                   std::to_string(d.ErrorCol()) + ")";
        return d.ErrorId() ? d.ErrorId() : 1;
    }
    if (!d.RootElement() || d.RootElement()->ValueStr() != "UserData")
    {
        u->error = "the root element is not <UserData>";
        return 1;
    }
    u->doc = d;
    u->error.clear();
    u->child("Properties");
    u->child("PropertySets");
    return 0;
}

API char* SolveriaUserData_GetLastParseErrorMsg(SolveriaUserData* u) { return strdup(u->error.c_str()); }

// Writes the UTF-8 XML (no terminating 0) into buffer when it is long enough; returns its length.
API int SolveriaUserData_Serialize(SolveriaUserData* u, char* buffer, int length)
{
    std::string xml;
    print(u->doc.RootElement(), xml);
    if (buffer && length >= int(xml.size())) memcpy(buffer, xml.data(), xml.size());
    return int(xml.size());
}

API XMLElementWrapper* SolveriaUserData_GetProperties(SolveriaUserData* u) { return new XMLElementWrapper{ u->child("Properties") }; }
API XMLElementWrapper* SolveriaUserData_GetPropertySets(SolveriaUserData* u) { return new XMLElementWrapper{ u->child("PropertySets") }; }

// ---- unique properties: <Properties><name>value</name>…</Properties> ----

API void SolveriaXMLProperties_Delete(XMLElementWrapper* p) { delete p; }

API bool SolveriaXMLProperties_HasUniquePropertyValue(XMLElementWrapper* p, const char* name)
{
    return p->e->FirstChildElement(name) != nullptr;
}

API bool SolveriaXMLProperties_SetUniquePropertyValue(XMLElementWrapper* p, const char* name, const char16_t* value)
{
    if (!name || !*name) return false;
    TiXmlElement* e = p->e->FirstChildElement(name);
    if (!e) e = (TiXmlElement*)p->e->LinkEndChild(new TiXmlElement(name));
    e->Clear();
    std::string v = utf8(value);
    if (!v.empty()) e->LinkEndChild(new TiXmlText(v));
    return true;
}

// ---- property sets: a set pointer IS its <PropertySet> element ----

API void SolveriaXMLPropertySets_Delete(XMLElementWrapper* s) { delete s; }
API TiXmlElement* SolveriaXMLPropertySets_GetFirstSet(XMLElementWrapper* s) { return s->e->FirstChildElement("PropertySet"); }
API TiXmlElement* SolveriaXMLPropertySets_NextSet(TiXmlElement* set) { return set ? set->NextSiblingElement("PropertySet") : nullptr; }

API char16_t* SolveriaXMLPropertySet_GetName(TiXmlElement* set)
{
    return bstr(set && set->Attribute("name") ? set->Attribute("name") : "");
}

// ---- elements ----

API TiXmlElement* TiXmlElement_FirstChildElement(TiXmlElement* e) { return e ? e->FirstChildElement() : nullptr; }
API TiXmlElement* TiXmlElement_NextSibling(TiXmlElement* e) { return e ? e->NextSiblingElement() : nullptr; }
API char16_t* TiXmlElement_TextValue(TiXmlElement* e) { return bstr(e && e->GetText() ? e->GetText() : ""); }

API char16_t* TiXmlElement_Attribute(TiXmlElement* e, const char16_t* name)
{
    const char* v = e ? e->Attribute(utf8(name).c_str()) : nullptr;
    return bstr(v ? v : "");
}
