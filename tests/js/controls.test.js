// The controls' client script on the example page that the started site serves (scripts/start).
const { test } = require("node:test");
const assert = require("node:assert");
const { JSDOM } = require("jsdom");

const site = process.env.ADSTATION_URL || "http://127.0.0.1/";

async function open() {
	const dom = await JSDOM.fromURL(site + "Default.aspx", { runScripts: "dangerously", resources: "usable" });
	await new Promise((resolve) => dom.window.addEventListener("load", resolve));
	return dom.window.document;
}

function link(document, text) {
	return Array.from(document.getElementsByTagName("a")).find((a) => a.textContent == text);
}

function shown(document, id) {
	const style = document.getElementById(id).style;
	return style.display != "none" && style.visibility != "hidden";
}

test("a tab button shows its section and becomes the selected one", async () => {
	const document = await open();
	link(document, "Paused").click();
	assert.ok(shown(document, "Paused_Container"));
	assert.ok(!shown(document, "Active_Container"));
	assert.equal(link(document, "Paused").className, "HL_TabPanel_TabButtonSelected");
	assert.equal(link(document, "Active").className, "HL_TabPanel_TabButtonUnselected");

	link(document, "Active").click();
	assert.ok(shown(document, "Active_Container"));
	assert.ok(!shown(document, "Paused_Container"));
});

test("an expandable item expands and collapses with its image and tool tip", async () => {
	const document = await open();
	const image = document.querySelector(".HL_ExpandableListItem_Control");
	document.querySelector(".HL_ExpandableListItem_Title").click();
	assert.ok(shown(document, "Help_ContentPanel"));
	assert.match(image.src, /HL_ExpandableListItem_Collapse\.gif$/);
	assert.equal(image.alt, "Collapse");

	image.click();
	assert.ok(!shown(document, "Help_ContentPanel"));
	assert.match(image.src, /HL_ExpandableListItem_Expand\.gif$/);
	assert.equal(image.alt, "Expand");
});

test("a menu opens on click, follows the mouse, opens branches and closes elsewhere", async () => {
	const document = await open();
	const over = (text) => link(document, text).dispatchEvent(new document.defaultView.MouseEvent("mouseover", { bubbles: true }));

	over("Websites");
	assert.ok(!shown(document, "WebsiteMenu"), "no menu opens before a click");
	link(document, "Campaigns").click();
	assert.ok(shown(document, "CampaignMenu"));

	over("Reports");
	assert.ok(shown(document, "ReportMenu"));
	over("New campaign");
	assert.ok(!shown(document, "ReportMenu"));
	assert.ok(shown(document, "CampaignMenu"));

	over("Websites");
	assert.ok(shown(document, "WebsiteMenu"));
	assert.ok(!shown(document, "CampaignMenu"));

	document.body.click();
	assert.ok(!shown(document, "WebsiteMenu"));

	link(document, "Campaigns").click();
	link(document, "Campaigns").click();
	assert.ok(!shown(document, "CampaignMenu"), "a second click closes the menu");
});
