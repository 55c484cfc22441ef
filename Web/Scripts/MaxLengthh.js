// MaxLengthh(msg): tells the user, with msg and the box's maximum length, when a text box is full.
function MaxLengthh(msg) {
    var boxes = document.getElementsByTagName('input');
    for (var i = 0; i < boxes.length; i++) {
        if (boxes[i].type == 'text' && boxes[i].maxLength > 0) {
            boxes[i].onkeypress = function (e) {
                if (this.value.length >= this.maxLength && e.key.length == 1) alert(msg + ' ' + this.maxLength);
            };
        }
    }
}
