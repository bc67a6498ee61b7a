/*
 * Builds the performance widget's markup. A header shows the localized title and the element's
 * name, followed by a responsive grid of cards: a maturity bar, a semicircular risk gauge, counts
 * of interfaces, systems, business objects, documents and roles, and a red risks card. Every
 * figure is read from the computed properties of this partial class while rendering, so what
 * appears reflects the last parameter set that ShouldRender let through. The two style attributes
 * are the places where numbers feed CSS directly.
 */
#nullable enable

using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.PerformanceWidget;

public partial class PerformanceComponent
{
	/// <summary>
	/// Each integer argument is a sequence number that Blazor's diffing uses to match nodes between
	/// renders. The numbers must stay fixed and increasing within this method, and each Open call
	/// needs its matching Close call in nesting order.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenElement(0, "div");
		__builder.AddAttribute(1, "class", "bg-white py-24");
		__builder.OpenElement(2, "div");
		__builder.AddAttribute(3, "class", "container");
		__builder.OpenElement(4, "div");
		__builder.AddAttribute(5, "class", "flex flex-col items-center mb-8");
		__builder.OpenElement(6, "label");
		__builder.AddAttribute(7, "class", "text-blue-600 font-bold");
		__builder.AddContent(8, (object?)Localizer["Journal_Performance"]);
		__builder.AddContent(9, ": ");
		// The name is emitted as its own text node after the localized label and a colon. If the
		// label resolves to Performance and the name is Onboarding, the line reads Performance:
		// Onboarding.
		__builder.AddContent(10, Element.Name);
		__builder.CloseElement();
		__builder.AddMarkupContent(11, "\r\n            ");
		__builder.OpenElement(12, "h1");
		__builder.AddAttribute(13, "class", "text-2xl font-bold text-trueGray-800 sm:text-3xl md:text-4xl leading-tight");
		__builder.AddContent(14, (object?)Localizer["Journal_Insights"]);
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.AddMarkupContent(15, "\r\n\r\n        ");
		__builder.OpenElement(16, "div");
		// The grid has two columns from md and six from 2xl. At 2xl the eight cards fill exactly
		// two rows. The first row is maturity 2 + risk 2 + interfaces 1 + systems 1 = 6 columns,
		// and the second is business objects 2 + documents 1 + roles 1 + risks 2 = 6 columns.
		__builder.AddAttribute(17, "class", "grid md:grid-cols-2 2xl:grid-cols-6 gap-4 lg:gap-8");
		__builder.OpenElement(18, "div");
		__builder.AddAttribute(19, "class", "bg-white p-4 3xl:p-8 rounded-lg shadow-lg 2xl:col-span-2 flex flex-col justify-between gap-4");
		__builder.OpenElement(20, "p");
		__builder.AddAttribute(21, "class", "font-bold");
		__builder.AddContent(22, (object?)Localizer["Journal_MaturityLevel"]);
		__builder.CloseElement();
		__builder.AddMarkupContent(23, "\r\n                ");
		__builder.OpenElement(24, "div");
		__builder.AddAttribute(25, "class", "w-full h-10 rounded-full bg-trueGray-100 p-1");
		__builder.OpenElement(26, "div");
		__builder.AddAttribute(27, "class", "h-full rounded-full bg-emerald-400");
		// The bar width is the maturity percentage formatted with invariant culture, so the CSS
		// receives a decimal point. A fraction of 0.625 yields width:62.5%, and a missing fraction
		// yields width:0%.
		__builder.AddAttribute(28, "style", $"width:{MaturityPercentage.ToString(CultureInfo.InvariantCulture)}%");
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.AddMarkupContent(29, "\r\n                ");
		__builder.OpenElement(30, "div");
		__builder.OpenElement(31, "p");
		__builder.AddAttribute(32, "class", "text-3xl font-bold leading-tight");
		// The visible number is the float passed as an object, so its text comes from the float's
		// own ToString rather than from the invariant formatting used for the width.
		__builder.AddContent(33, MaturityPercentage);
		__builder.AddContent(34, "%");
		__builder.CloseElement();
		__builder.AddMarkupContent(35, "\r\n                    ");
		__builder.OpenElement(36, "p");
		__builder.AddAttribute(37, "class", "text-xs text-trueGray-500");
		__builder.AddContent(38, (object?)Localizer["Journal_MaturityLevel"]);
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.AddMarkupContent(39, "\r\n            ");
		__builder.OpenElement(40, "div");
		__builder.AddAttribute(41, "class", "bg-white p-4 3xl:p-8 rounded-lg shadow-lg 2xl:col-span-2");
		__builder.OpenElement(42, "span");
		__builder.AddAttribute(43, "class", "font-bold");
		__builder.AddContent(44, (object?)Localizer["Journal_RiskLevel"]);
		__builder.CloseElement();
		__builder.AddMarkupContent(45, "\r\n                ");
		__builder.OpenElement(46, "div");
		// The box is twice as wide as it is tall, and rounded-t-full turns it into a semicircle. A
		// gradient layer sits beneath, and the white layer inset by 0.5 on three sides leaves only
		// a thin coloured rim visible.
		__builder.AddAttribute(47, "class", "relative w-64 h-32 xl:w-80 xl:h-40 rounded-t-full bg-trueGray-100 mx-auto");
		__builder.AddMarkupContent(48, "<div class=\"absolute inset-0 rounded-t-full bg-gradient-to-r from-blue-700 to-transparent\"></div>\r\n                    ");
		__builder.OpenElement(49, "div");
		__builder.AddAttribute(50, "class", "absolute inset-x-0.5 top-0.5 bottom-0 rounded-t-full bg-white text-xs font-bold");
		__builder.OpenElement(51, "span");
		__builder.AddAttribute(52, "class", "absolute left-2 bottom-0");
		// Low, Medium and High sit at the left end, the top centre and the right end of the arc.
		// These are where the needle points at fractions 0, 0.5 and 1.
		__builder.AddContent(53, (object?)Localizer["Journal_RiskLevel_Low"]);
		__builder.CloseElement();
		__builder.AddMarkupContent(54, "\r\n                        ");
		__builder.OpenElement(55, "span");
		__builder.AddAttribute(56, "class", "absolute inset-x-0 top-2 mx-auto text-center");
		__builder.AddContent(57, (object?)Localizer["Journal_RiskLevel_Medium"]);
		__builder.CloseElement();
		__builder.AddMarkupContent(58, "\r\n                        ");
		__builder.OpenElement(59, "span");
		__builder.AddAttribute(60, "class", "absolute right-2 bottom-0 text-right");
		__builder.AddContent(61, (object?)Localizer["Journal_RiskLevel_High"]);
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.AddMarkupContent(62, "\r\n                    ");
		__builder.OpenElement(63, "div");
		// The needle spans the left half of the gauge's base and pivots on its right end
		// (origin-right), which is the centre of the semicircle. Without rotation it points at
		// Low.
		__builder.AddAttribute(64, "class", "absolute w-1/2 h-px bottom-0 origin-right bg-gradient-to-r from-trueGray-200 to-transparent");
		// The rotation is the risk fraction times half a turn, clockwise. A fraction of 0 stays at
		// Low, and 0.5 gives a quarter turn pointing straight up at Medium. A fraction of 1 gives
		// half a turn pointing at High. For example, 0.4 renders rotate(calc(0.4turn * 0.5)),
		// which is 0.2 turn, or 72 degrees.
		__builder.AddAttribute(65, "style", $"transform: rotate(calc({RiskLevelString}turn * 0.5))");
		// The pinging dot sits at the needle's outer, left-hand end, and the negative translations
		// centre it on that point.
		__builder.AddMarkupContent(66, "<div class=\"absolute ml-[2px] w-4 h-4 -translate-x-1/2 -translate-y-1/2\"><span class=\"animate-ping absolute h-full w-full rounded-full bg-blue-400 opacity-75\"></span>\r\n                            <span class=\"absolute h-full w-full rounded-full bg-blue-700\"></span></div>");
		__builder.CloseElement();
		__builder.AddMarkupContent(67, "\r\n                    ");
		__builder.OpenElement(68, "div");
		__builder.AddAttribute(69, "class", "absolute w-32 h-16 rounded-t-full bg-white border-t border-trueGray-200 inset-x-0 bottom-0 mx-auto flex items-end justify-center");
		__builder.OpenElement(70, "span");
		__builder.AddAttribute(71, "class", "text-2xl font-bold");
		// The centre readout shows the risk fraction times 100, so a fraction of 0.5 prints as 50
		// followed by a percent sign.
		__builder.AddContent(72, RiskLevelPercentage);
		__builder.AddContent(73, "%");
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.AddMarkupContent(74, "\r\n            ");
		__builder.OpenElement(75, "div");
		__builder.AddAttribute(76, "class", "bg-white p-4 3xl:p-8 rounded-lg shadow-lg flex flex-col space-y-8 items-center justify-between");
		__builder.OpenElement(77, "span");
		__builder.AddAttribute(78, "class", "font-bold");
		// Interfaces are the tasks whose Type equals processInterfacePlaceholder ignoring case, so
		// a Type of ProcessInterfacePlaceholder counts as well.
		__builder.AddContent(79, InterfaceCount);
		__builder.AddContent(80, " ");
		__builder.AddContent(81, (object?)Localizer["Journal_Interfaces"]);
		__builder.CloseElement();
		__builder.AddMarkupContent(82, "\r\n                <i class=\"flex-shrink-0 fas fa-fw text-3xl fa-up-right-from-square text-trueGray-500\"></i>\r\n                ");
		// With justify-between, the count, the icon and this blank span are spread top, middle and
		// bottom, which keeps the icon centred in the card.
		__builder.AddMarkupContent(83, "<span>&nbsp;</span>");
		__builder.CloseElement();
		__builder.AddMarkupContent(84, "\r\n            ");
		__builder.OpenElement(85, "div");
		__builder.AddAttribute(86, "class", "bg-white p-4 3xl:p-8 rounded-lg shadow-lg flex flex-col space-y-8 items-center justify-between");
		__builder.OpenElement(87, "span");
		__builder.AddAttribute(88, "class", "font-bold");
		// Systems, documents and risks each pass a single relation key to the element's aggregate
		// count, while roles sum six keys in one call.
		__builder.AddContent(89, SystemCount);
		__builder.AddContent(90, " ");
		__builder.AddContent(91, (object?)Localizer["Journal_Systems"]);
		__builder.CloseElement();
		__builder.AddMarkupContent(92, "\r\n                <i class=\"flex-shrink-0 fas fa-fw text-3xl fa-box text-sky-500\"></i>\r\n                ");
		__builder.AddMarkupContent(93, "<span>&nbsp;</span>");
		__builder.CloseElement();
		__builder.AddMarkupContent(94, "\r\n            ");
		__builder.OpenElement(95, "div");
		__builder.AddAttribute(96, "class", "bg-white p-4 3xl:p-8 rounded-lg shadow-lg flex flex-col space-y-8 items-center justify-between 2xl:col-span-2");
		__builder.OpenElement(97, "span");
		__builder.AddAttribute(98, "class", "font-bold");
		// Business objects are Tasks and Relations counted together, not a related-element
		// aggregate like the neighbouring cards.
		__builder.AddContent(99, BusinessObjectCount);
		__builder.AddContent(100, " ");
		__builder.AddContent(101, (object?)Localizer["Journal_BusinesObjects"]);
		__builder.CloseElement();
		__builder.AddMarkupContent(102, "\r\n                <i class=\"flex-shrink-0 fas fa-fw text-3xl fa-arrow-right text-trueGray-500\"></i>\r\n                ");
		__builder.AddMarkupContent(103, "<span>&nbsp;</span>");
		__builder.CloseElement();
		__builder.AddMarkupContent(104, "\r\n            ");
		__builder.OpenElement(105, "div");
		__builder.AddAttribute(106, "class", "bg-white p-4 3xl:p-8 rounded-lg shadow-lg flex flex-col space-y-8 items-center justify-between");
		__builder.OpenElement(107, "span");
		__builder.AddAttribute(108, "class", "font-bold");
		__builder.AddContent(109, DocumentCount);
		__builder.AddContent(110, " ");
		__builder.AddContent(111, (object?)Localizer["Journal_Documents"]);
		__builder.CloseElement();
		__builder.AddMarkupContent(112, "\r\n                <i class=\"flex-shrink-0 fas fa-fw text-3xl fa-file text-trueGray-700\"></i>\r\n                ");
		__builder.AddMarkupContent(113, "<span>&nbsp;</span>");
		__builder.CloseElement();
		__builder.AddMarkupContent(114, "\r\n            ");
		__builder.OpenElement(115, "div");
		__builder.AddAttribute(116, "class", "bg-white p-4 3xl:p-8 rounded-lg shadow-lg flex flex-col space-y-8 items-center justify-between");
		__builder.OpenElement(117, "span");
		__builder.AddAttribute(118, "class", "font-bold");
		// Roles add up the responsible, alternative responsible, accountable, supported, consulted
		// and informed role relations.
		__builder.AddContent(119, RoleCount);
		__builder.AddContent(120, " ");
		__builder.AddContent(121, (object?)Localizer["Journal_Roles"]);
		__builder.CloseElement();
		__builder.AddMarkupContent(122, "\r\n                <i class=\"flex-shrink-0 fas fa-fw text-3xl fa-user text-yellow-500\"></i>\r\n                ");
		__builder.AddMarkupContent(123, "<span>&nbsp;</span>");
		__builder.CloseElement();
		__builder.AddMarkupContent(124, "\r\n            ");
		__builder.OpenElement(125, "div");
		// This red card spans two columns at 2xl and completes the second grid row.
		__builder.AddAttribute(126, "class", "bg-red-600 p-4 3xl:p-8 rounded-lg shadow-lg 2xl:col-span-2");
		__builder.OpenElement(127, "div");
		__builder.AddAttribute(128, "class", "flex gap-4 h-full");
		__builder.AddMarkupContent(129, "<div class=\"flex items-center justify-center h-full w-40 bg-white/25 rounded-md\"><i class=\"flex-shrink-0 fas fa-fw text-3xl fa-triangle-exclamation text-white\"></i></div>\r\n                    ");
		__builder.OpenElement(130, "div");
		__builder.AddAttribute(131, "class", "text-white flex flex-col items-start");
		__builder.OpenElement(132, "p");
		__builder.AddAttribute(133, "class", "font-bold");
		// Unlike the gauge, this shows the aggregated count of risk relations rather than the risk
		// fraction.
		__builder.AddContent(134, RiskCount);
		__builder.AddContent(135, " ");
		__builder.AddContent(136, (object?)Localizer["Journal_Risks"]);
		__builder.CloseElement();
		__builder.AddMarkupContent(137, "\r\n                        ");
		__builder.OpenElement(138, "p");
		__builder.AddAttribute(139, "class", "text-sm");
		__builder.AddContent(140, (object?)Localizer["Journal_Risks_Hint"]);
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		// The remaining closes end, in order, the risks card's flex row, the risks card, the grid,
		// the container and the outer section.
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
	}
}
