/* Injected into each mail page as a javascript: URL: one expression that gives undefined, block comments only, no percent sign. */
/* Turns each encrypted block in the page's text into a pritaro:// link; a block already in a link is left alone. */
(function () {
	var walker = document.createTreeWalker(document.body, NodeFilter.SHOW_TEXT), texts = [], text;
	while ((text = walker.nextNode())) {
		if (!text.parentNode.closest('a')) texts.push(text);
	}
	texts.forEach(function (node) {
		var value = node.nodeValue, block = /CGM::[A-Za-z0-9+\/=]+/g, match, last = 0, fragment = document.createDocumentFragment();
		while ((match = block.exec(value))) {
			var link = document.createElement('a');
			link.href = 'pritaro://' + encodeURIComponent(match[0]);
			link.textContent = match[0];
			fragment.appendChild(document.createTextNode(value.slice(last, match.index)));
			fragment.appendChild(link);
			last = block.lastIndex;
		}
		if (last) {
			fragment.appendChild(document.createTextNode(value.slice(last)));
			node.parentNode.replaceChild(fragment, node);
		}
	});
})();
