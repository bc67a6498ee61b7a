/*
 * Holds one element as a flat record of init-only properties, which can only be set in an object
 * initializer or by a deserializer and are then fixed for the life of the instance. Most values
 * are plain strings or nullable numbers, dates and flags, so an unset value reads as null. Links
 * to other elements are carried as arrays of reference records such as ElementRef and LinkRef
 * rather than as nested Element objects. The class has no methods, validation or shared state, so
 * any change means building a new instance.
 */
using System;

namespace Evvitor.Service.Search.Models.Documents;

/// <summary>
/// Element is a class rather than a record, so two instances with identical property values are not
/// equal under == or Equals; any comparison by content has to be written out by the caller.
/// </summary>
public class Element
{
    public string Abbreviation { get; init; }
    public string Accountability { get; init; }
    /// <summary>
    /// AclLower and AclUpper are set independently, and nothing here requires the lower value to be
    /// at most the upper one or both to be present, so a reader must handle either being null
    /// alone; TolLower and TolUpper follow the same pattern.
    /// </summary>
    public double? AclLower { get; init; }
    public double? AclUpper { get; init; }
    public string Action { get; init; }
    public double? ActVal { get; init; }
    /// <summary>
    /// None of the array properties has an initializer, so an element built without them holds
    /// null, not an empty array, and loops over them need a null check first.
    /// </summary>
    public LinkRef[] AggregatedLinks { get; init; }
    public RelatedElementRef[] AggregatedRelations { get; init; }
    public RelatedElementRef[] AggregatedReverseRelations { get; init; }
    public string Area { get; init; }
    public string AreaName { get; init; }
    public string AssignedIndividualCosts { get; init; }
    public UserRef Author { get; init; }
    public string BpmnTrigger { get; init; }
    public string BpmnType { get; init; }
    public string BpmnTypeName { get; init; }
    public string BusinessRel { get; init; }
    public string CcNum { get; init; }
    /// <summary>
    /// Each nullable DateTime such as ChangedOn sits beside a separate DateInfo property; the two
    /// are assigned independently and neither is derived from the other here, so they can disagree
    /// or only one of them may be set.
    /// </summary>
    public DateTime? ChangedOn { get; init; }
    public DateInfo ChangedOnInfo { get; init; }
    public string ClauseNumber { get; init; }
    public string CompetenceProfile { get; init; }
    public string Competencies { get; init; }
    public string CompressedEditorSvg { get; init; }
    /// <summary>
    /// This flag is stored separately from CompressedEditorSvg, so the flag and the presence of the
    /// string are not tied together by this class.
    /// </summary>
    public bool? CompressedEditorSvgExists { get; init; }
    public string CompressedLayouts { get; init; }
    public CompressedLayoutsInfo CompressedLayoutsInfo { get; init; }
    public string ConceptRequired { get; init; }
    public int? ConfigCultureLcid { get; init; }
    public string ConsequencesOfTheRiskOccurence { get; init; }
    public ConsolidatedType ConsolidatedType { get; init; }
    public string ConsolidatedTypeName { get; init; }
    public string ContainerId { get; init; }
    public ContainingElementRef[] ContainingElements { get; init; }
    public ContainingElementRef[] ContentElements { get; init; }
    public string ControlNumber { get; init; }
    public string ControlSpecifications { get; init; }
    public string CostCompCnt { get; init; }
    public string CostPerUnit { get; init; }
    public string CostRateBusy { get; init; }
    public DateTime? CreatedOn { get; init; }
    public DateInfo CreatedOnInfo { get; init; }
    public string CustomProperties { get; init; }
    public string CycleTimeAvg { get; init; }
    public string Data { get; init; }
    public string Description { get; init; }
    public string DirectOverheadCosts { get; init; }
    public DateTime? DueDate { get; init; }
    public string Effort { get; init; }
    /// <summary>
    /// EstimatedEffort is a nullable double while MeasureEstimatedeffort below is a string, so the
    /// two effort values cannot be compared without parsing the string first.
    /// </summary>
    public double? EstimatedEffort { get; init; }
    public string ExternalImages { get; init; }
    public string Facet { get; init; }
    public string FacetName { get; init; }
    public string FilterInformation { get; init; }
    public string FuncMarker { get; init; }
    public string FuncMarkerType { get; init; }
    public string GoalDuration { get; init; }
    public string GoalPerspective { get; init; }
    public string Goals { get; init; }
    public string HtmlDescription { get; init; }
    /// <summary>
    /// Id, ContainerId, VersionId, UniqueId and SurrogateKey are separate strings with no relation
    /// enforced between them; ContainerId and VersionId are also the first two fields of ElementRef
    /// and LinkRef.
    /// </summary>
    public string Id { get; init; }
    public string ImageUrl { get; init; }
    public string IndirectOverheadCosts { get; init; }
    public bool? IsDefaultCulture { get; init; }
    public string[] Keyphrases { get; init; }
    /// <summary>
    /// Lcid is the only non-nullable numeric property, so when an initializer or deserializer omits
    /// it the value reads 0 rather than null, and 0 cannot be told apart from a missing value;
    /// ConfigCultureLcid, by contrast, is nullable.
    /// </summary>
    public int Lcid { get; init; }
    public LinkRef[] Links { get; init; }
    public bool? LiveDataInfoExists { get; init; }
    public string LiveDataProviderInfos { get; init; }
    public ElementRef[] Locations { get; init; }
    /// <summary>
    /// Longitude is kept as a string while limits such as AclLower are doubles, so any numeric use
    /// of it needs parsing by the caller.
    /// </summary>
    public string Longitude { get; init; }
    public int? LotSize { get; init; }
    public string MeasureCriteria { get; init; }
    public DateInfo MeasureDueDateInfo { get; init; }
    public string MeasureEstimatedeffort { get; init; }
    public string MeasurePriority { get; init; }
    public DateInfo MeasureStartDateInfo { get; init; }
    public string Name { get; init; }
    public int? NumberOfLots { get; init; }
    public string ObservationPeriod { get; init; }
    public double? OccuranceProbability { get; init; }
    public ElementRef[] Organizations { get; init; }
    public string OrgUnitCode { get; init; }
    /// <summary>
    /// ParentElement is a single reference rather than an array, and if it is not set it is null.
    /// </summary>
    public ElementRef ParentElement { get; init; }
    public UserRef[] Participants { get; init; }
    public string Permalink { get; init; }
    public int? PersonaAge { get; init; }
    public string PersonaCharacteristics { get; init; }
    public string PersonaGender { get; init; }
    public string PersonaInterests { get; init; }
    public string PersonaMartialStatus { get; init; }
    public string PersonaMotivationsFears { get; init; }
    public string PersonaNationality { get; init; }
    public string PersonaPersonality { get; init; }
    public string Potential { get; init; }
    public string ProcessManagementAgencies { get; init; }
    public string ProcessMaturity { get; init; }
    /// <summary>
    /// ProcessMaturityFraction is a nullable float kept beside the string ProcessMaturity; nothing
    /// here computes one from the other, and RiskLevelFraction pairs with RiskLevel in the same
    /// way.
    /// </summary>
    public float? ProcessMaturityFraction { get; init; }
    public string ProfileImage { get; init; }
    public string ProfileShortname { get; init; }
    public string ProfileTitle { get; init; }
    public int? ProjectActivityEffort { get; init; }
    public DateInfo ProjectActivityEndInfo { get; init; }
    public DateInfo ProjectActivityStartInfo { get; init; }
    public int? ProjectDays { get; init; }
    public string ProjectDelimitation { get; init; }
    public DateInfo ProjectEndInfo { get; init; }
    public string ProjectProgress { get; init; }
    public DateInfo ProjectStartInfo { get; init; }
    public int? ProjectTotalEffort { get; init; }
    public string Purpose { get; init; }
    public UserRef[] QualityManagers { get; init; }
    public string ReasonForRevision { get; init; }
    public DateTime? ReleasedOn { get; init; }
    public DateInfo ReleasedOnInfo { get; init; }
    public string Rem { get; init; }
    public string ReqRisks { get; init; }
    public string ReqStatus { get; init; }
    public string ReqType { get; init; }
    public UserRef Responsible { get; init; }
    public DateTime? ReviewDate { get; init; }
    public DateInfo ReviewDateInfo { get; init; }
    public string RiskCategory { get; init; }
    public string RiskControlFrequency { get; init; }
    public string RiskControlObjective { get; init; }
    public string RiskControlSubstantiation { get; init; }
    public string RiskDrivers { get; init; }
    public string RiskImplementation { get; init; }
    public string RiskLevel { get; init; }
    public float? RiskLevelFraction { get; init; }
    public string RiskProbability { get; init; }
    public string RiskProcess { get; init; }
    public string RiskRecognizability { get; init; }
    public string RiskSignificance { get; init; }
    public string RiskTestErrordeviationDesc { get; init; }
    public string RiskTestExpectedResult { get; init; }
    public string RiskTestTestedBy { get; init; }
    public DateInfo RiskTestTestedOnInfo { get; init; }
    public string RiskType { get; init; }
    public ElementRef[] Roles { get; init; }
    /// <summary>
    /// RootPath entries carry their own Level and ParentLevel, and the array order is whatever the
    /// creator supplied, since nothing here sorts it or checks it against those levels.
    /// </summary>
    public RootPathElement[] RootPath { get; init; }
    public string Scope { get; init; }
    public UserRef[] SecondaryAuthors { get; init; }
    public string StandardStatement { get; init; }
    public DateTime? StartDate { get; init; }
    public string State { get; init; }
    public string StateName { get; init; }
    public string Stereotype { get; init; }
    public string StereotypeName { get; init; }
    public string SurrogateKey { get; init; }
    public string SysBusinessFit { get; init; }
    public string SysBusinessSignificance { get; init; }
    public string SysComplexity { get; init; }
    public string SysFrequency { get; init; }
    public string SysLifecycle { get; init; }
    public string SysLocal { get; init; }
    public DateInfo SysPhaseOutFromInfo { get; init; }
    public DateInfo SysPhaseOutUntilInfo { get; init; }
    public DateInfo SysPilotFromInfo { get; init; }
    public DateInfo SysPilotUntilInfo { get; init; }
    public DateInfo SysPlannedFromInfo { get; init; }
    public DateInfo SysPlannedUntilInfo { get; init; }
    public DateInfo SysProdFromInfo { get; init; }
    public DateInfo SysProdUntilInfo { get; init; }
    public string SysProvider { get; init; }
    public string SysRelease { get; init; }
    public string SysStateOfHealth { get; init; }
    public DateInfo SysSwitchedOffFromInfo { get; init; }
    public string SysTypeOf { get; init; }
    public ElementRef[] Tags { get; init; }
    public string Task { get; init; }
    public string Tenant { get; init; }
    public string TimeAvgOrnt { get; init; }
    public string TimeAvgPrcs { get; init; }
    public string TimeAvgTransm { get; init; }
    public string TimeAvgWait { get; init; }
    public string Title { get; init; }
    public double? TolLower { get; init; }
    public double? TolUpper { get; init; }
    public string TouchPointEmotion { get; init; }
    public string TouchPointImportance { get; init; }
    public string TouchPointLevelOfEffort { get; init; }
    public string TouchPointStoryboardPicture { get; init; }
    public string TrainingTime { get; init; }
    public double? TrgVal { get; init; }
    public string Type { get; init; }
    public string TypeName { get; init; }
    /// <summary>
    /// TypeOfChange is a string array, unlike the single Type string, so it can hold several
    /// values, no values, or be null.
    /// </summary>
    public string[] TypeOfChange { get; init; }
    public string UaTxt40 { get; init; }
    public string UniqueId { get; init; }
    public string UserEmail { get; init; }
    public string UserFirstName { get; init; }
    public string UserLastName { get; init; }
    public int? UserRole { get; init; }
    public string ValFixUnit { get; init; }
    public DateTime? ValidFrom { get; init; }
    public DateInfo ValidFromInfo { get; init; }
    public DateTime? ValidUntil { get; init; }
    public DateInfo ValidUntilInfo { get; init; }
    public string ValSrc { get; init; }
    public string ValUnit { get; init; }
    public string Version { get; init; }
    /// <summary>
    /// VersionHistory is kept separately from the Version and VersionId strings, and no rule here
    /// requires the current version to appear in the history array.
    /// </summary>
    public EvvitorVersion[] VersionHistory { get; init; }
    public string VersionId { get; init; }
    public string ViewerLinks { get; init; }
    public string Why { get; init; }
    public string WorkshopImages { get; init; }
}
