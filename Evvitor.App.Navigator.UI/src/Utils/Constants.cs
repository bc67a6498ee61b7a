/*
 * Holds the string identifiers the UI matches against backend data: element type ids, relation
 * names, content areas and user kinds, plus helpers that group them. Each Get method builds a new
 * array per call, so a caller may change the result without affecting others. The Is predicates
 * test membership with exact, case-sensitive comparison. Some names share a value, such as
 * SYSTEM_TYPEID and SYSTEMS_TYPEID, or RISK_AREA and RISK_RELATION, so a check on the value cannot
 * tell them apart.
 */
namespace Evvitor.App.Navigator.UI.Utils;

public static class Constants
{
   public const string AUTHOR_RELATION = "author";

   /// <summary>
   /// Counted as a user kind by IsUserType even though it names a token.
   /// </summary>
   public const string AUTH_TOKEN_TYPE = "authToken";
   public const string AUTH_USER_TYPE = "authUser";
   public const string CONDITION_TYPEID = "condition";
   public const string CUSTOMERJOURNEY_TYPEID = "customerJourneyMap";
   public const string CUSTOMERSTRUCTURE_AREA = "customerstructure";
   public const string DOCUMENT_RELATION = "documents";
   public const string DOCUMENT_TYPEID = "knowledgeStructureDocument";
   public const string ENDEVENT_TYPEID = "evEnd";
   public const string GLOBALTASK_ELEMENTTYPE = "globalTask";
   public const string GLOSSARY_ITEMS_AREA = "glossaryItems";
   public const string GROUP_TYPEID = "group";
   public const string GROUPACCOUNTABLE_RELATION = "accountableGroup";
   public const string GROUPALTERNATIVERESPONSIBLE_RELATION = "responsibleAlternativeGroup";
   public const string GROUPCONSULTED_RELATION = "consultedGroup";
   public const string GROUPINFORMED_RELATION = "informedGroup";
   public const string GROUPRESPONSIBLE_RELATION = "responsibleGroup";
   public const string GROUPSUPPORTED_RELATION = "supportedGroup";
   public const string INPUT_RELATION = "hasInput";
   public const string INPUTOUTPUT_TYPEID = "inOut";
   public const string INTERFACE_TYPEID = "processInterfacePlaceholder";
   public const string INTERMEDIATEEVENT_TYPEID = "evIntermediate";
   public const string IT_AREA = "it";
   public const string KNOWLEDGE_AREA = "knowledge";
   public const string LEARNING_AREA = "learning";
   public const string LEARNING_UNIT_RELATION = "learningUnits";
   public const string LOCATION_SCOPEFILTERRELATION = "locationFilters";
   public const string LOCATION_TYPEID = "location";
   public const string LOCATIONSFILTER_RELATIONID = "profileLocations";
   public const string MAINPROCESS_TYPEID = "mainProcess";
   public const string MANUAL_TYPEID = "manuals";
   public const string NAVIGATION_TYPE_GRAPHIC = "navigation_graphic";
   public const string NAVIGATION_TYPE_JOURNAL = "navigation_journal";
   public const string OAUTH_USER_TYPE = "oauthUser";
   public const string ORGANISATIONS_GLOBAL_RELATION = "globalOrganisations";
   public const string ORGANISATIONS_LOCAL_RELATION = "multipleOrganisations";
   public const string ORGANIZATION_AREA = "organization";
   public const string ORGANIZATION_SCOPEFILTERRELATION = "organizationFilters";
   public const string ORGANIZATION_TYPEID = "orgUnit";
   public const string ORGANIZATIONSFILTER_RELATIONID = "profileOrganizations";
   public const string OUTPUT_RELATION = "hasOutput";
   public const string OWNER_RELATION = "owner";
   public const string PROCESS_HOUSE_TYPEID = "processHouse";
   public const string PROCESSES_AREA = "processes";
   public const string PRODUCTS_AREA = "products";
   public const string PROJECTS_AREA = "projects";

   /// <summary>
   /// Gives area order by position, from customerstructure at index 0 to standards at 12.
   /// AsReadOnly makes Add or an index write throw NotSupportedException, so the shared order
   /// cannot be changed at run time.
   /// </summary>
   public static readonly IList<string> AREAS_ORDER = new List<string> { "customerstructure", "strategy", "projects", "processes", "organization", "products", "it", "data", "knowledge", "risks", "requirements", "learning", "standards" }.AsReadOnly();

   public const string RELEASESTATE_INEFFECT = "inEffect";
   public const string REQUIREMENT_AREA = "requirements";
   public const string REQUIREMENT_RELATION = "requirements";
   public const string RISK_AREA = "risks";
   public const string RISK_RELATION = "risks";
   public const string RISK_TYPEID = "risk";
   public const string ROLEACCOUNTABLE_RELATION = "accountableRole";
   public const string ROLEALTERNATIVERESPONSIBLE_RELATION = "responsibleAlternativeRole";
   public const string ROLECONSULTED_RELATION = "consultedRole";
   public const string ROLEINFORMED_RELATION = "informedRole";
   public const string ROLERESPONSIBLE_RELATION = "responsibleRole";
   public const string ROLESFILTER_RELATIONID = "userSelectedRoles";
   public const string ROLESUPPORTED_RELATION = "supportedRole";
   public const string ROLE_TYPEID = "role";
   public const string RULEAND_TYPEID = "ruleAnd";
   public const string RULEOR_TYPEID = "ruleOr";
   public const string RULEXOR_TYPEID = "ruleXor";

   public const string SAML_USER_TYPE = "samlUser";
   public const string SCENARIO_TYPEID = "scenario";
   public const string SECONDARYINPUT_RELATION = "secondarySystemsInput";
   public const string SECONDARYOUTPUT_RELATION = "secondarySystemsOutput";
   public const string STANDARD_AREA = "standards";
   public const string STARTEVENT_TYPEID = "evStart";
   public const string STRATEGY_AREA = "strategy";
   public const string SUBPROCESS_TYPEID = "subProcess";
   public const string SYSTEM_RELATION = "systems";
   public const string SYSTEM_TYPEID = "system";

   /// <summary>
   /// Same value as SYSTEM_TYPEID; either name matches the same elements.
   /// </summary>
   public const string SYSTEMS_TYPEID = "system";
   public const string TAG_AREA = "tags";
   public const string TAG_SCOPEFILTERRELATION = "tagFilters";
   public const string TAG_TYPEID = "tag";
   public const string TAGSFILTER_RELATIONID = "profileTags";

   public const string TASK_ELEMENTTYPE = "task";
   public const string TASK_TYPEID = "functypeusertask";
   public const string TRAININGS_RELATION = "trainings";
   public const string USER_TYPE = "user";
   public const string VIEWER_LINKS = "viewerLinks";

   /// <summary>
   /// Returns twelve architecture type ids, used together with the category and domain groups by
   /// IsArchitectureType.
   /// </summary>
   public static string[] GetArchitectureTypes() => new[]
   {
      "buildingBlock", "riskStructureArchitecture", "itArchitecture", "knowledgeStructureArchitecture",
      "standardStructureArchitecture", "reqArchitecture", "customerArchitecture", "productArchitecture",
      "architectureRoot", "knowledgeStructureStandardArchitecture", "bestPracticeTaskArchitecture", "projectArchitecture"
   };

   /// <summary>
   /// Union drops duplicates and appends subCategory and subSubCategory to the 17 listed ids,
   /// giving 19 entries.
   /// </summary>
   public static string[] GetCategoryTypes() => new[] { "category", "riskCategory", "knowledgeStructureCategory", "standardStructureCategory", "funcCustomerCategory", "funcSubCustomerCategory", "bestPracticeTaskCategory", "strategyCategory", "productCategory", "customerCategory", "trainingCategory", "kpiCategory", "inputOutputCategory", "projectCategory", "dataCategory", "gdprPersonalDataCategory", "knowledgeStructureStandardCategory" }
      .Union(GetDiagramCategoryTypes()).ToArray();

   /// <summary>
   /// Task, globalTask and the interface placeholder come first, followed by the four process
   /// types: seven ids in all.
   /// </summary>
   public static string[] GetContentTypes() => new[] { TASK_ELEMENTTYPE, GLOBALTASK_ELEMENTTYPE, INTERFACE_TYPEID }.Union(GetProcessTypes()).ToArray();

   public static string[] GetDiagramCategoryTypes() => new[] { "subCategory", "subSubCategory" };

   public static string[] GetDomainTypes() => new[] { "domain", "riskDomain" };

   /// <summary>
   /// Event, rule and condition ids are shapes on a diagram; none of them appear in the content or
   /// process groups.
   /// </summary>
   public static string[] GetGraphicTypes() => new[] { INTERMEDIATEEVENT_TYPEID, STARTEVENT_TYPEID, ENDEVENT_TYPEID, RULEAND_TYPEID, RULEOR_TYPEID, RULEXOR_TYPEID, CONDITION_TYPEID };

   public static string[] GetProcessTypes() => new[] { SCENARIO_TYPEID, SUBPROCESS_TYPEID, MAINPROCESS_TYPEID, CUSTOMERJOURNEY_TYPEID };

   public static string GetResourceAbbreviation(string relation)
   {
      return relation switch
      {
         ROLERESPONSIBLE_RELATION or
            ROLEALTERNATIVERESPONSIBLE_RELATION or
            GROUPRESPONSIBLE_RELATION or
            GROUPALTERNATIVERESPONSIBLE_RELATION => "R",
         ROLEACCOUNTABLE_RELATION or GROUPACCOUNTABLE_RELATION => "A",
         ROLESUPPORTED_RELATION or GROUPSUPPORTED_RELATION => "S",
         ROLECONSULTED_RELATION or GROUPCONSULTED_RELATION => "C",
         ROLEINFORMED_RELATION or GROUPINFORMED_RELATION => "I",
         INPUT_RELATION => "I",
         OUTPUT_RELATION => "O",
         SYSTEM_RELATION => "P",
         SECONDARYINPUT_RELATION => "SI",
         SECONDARYOUTPUT_RELATION => "SO",
         _ => string.Empty
      };
   }

   /// <summary>
   /// Rebuilds the combined set on every call: 12 architecture ids, 19 category ids, processHouse
   /// and 2 domain ids. Matching is exact, so "BuildingBlock" returns false while "buildingBlock"
   /// returns true.
   /// </summary>
   public static bool IsArchitectureType(string type)
   {
      return GetArchitectureTypes().Union(GetCategoryTypes()).Union(new[] { PROCESS_HOUSE_TYPEID }).Union(GetDomainTypes()).Contains(type);
   }

   public static bool IsProcessType(string type) => GetProcessTypes().Contains(type);

   /// <summary>
   /// Accepts only the scope filter relations, not the profile relations named by the
   /// FILTER_RELATIONID constants.
   /// </summary>
   public static bool IsScopeFilterRelation(string relation) => new[] { TAG_SCOPEFILTERRELATION, ORGANIZATION_SCOPEFILTERRELATION, LOCATION_SCOPEFILTERRELATION }.Contains(relation);

   public static bool IsUserType(string type) => new[] { USER_TYPE, SAML_USER_TYPE, OAUTH_USER_TYPE, AUTH_USER_TYPE, AUTH_TOKEN_TYPE }.Contains(type);

   /// <summary>
   /// True for the four process types and for globalTask only; null returns false because calling
   /// Equals on the constant accepts a null argument.
   /// </summary>
   public static bool IsVersionableContent(string type) => (IsProcessType(type) || GLOBALTASK_ELEMENTTYPE.Equals(type));
}
