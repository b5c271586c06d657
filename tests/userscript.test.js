const test = require('node:test');
const assert = require('node:assert');
const fs = require('node:fs');
const { JSDOM } = require('jsdom');

/* Job 5, as the web view runs it: a javascript: URL loses its tabs and line breaks. */
test('the user script links each encrypted block once and keeps the text around it', () => {
	const script = fs.readFileSync(__dirname + '/../src/android/Assets/mobile.user.js', 'utf8').replace(/[\t\r\n]/g, '');
	const { window } = new JSDOM('<p>Hi CGM::ab+/c= bye</p><p>plain</p>', { runScripts: 'outside-only' });
	assert.strictEqual(window.eval(script), undefined);
	window.eval(script);
	const links = window.document.querySelectorAll('a');
	assert.strictEqual(links.length, 1);
	assert.strictEqual(links[0].getAttribute('href'), 'pritaro://CGM%3A%3Aab%2B%2Fc%3D');
	assert.strictEqual(window.document.body.innerHTML, '<p>Hi ' + links[0].outerHTML + ' bye</p><p>plain</p>');
});
