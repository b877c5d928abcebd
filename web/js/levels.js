// The parent-unit picker of the levels-modify control. The control's startup script sets
// levelArray (the level ids above the unit, top first), levelNameArray (their names) and
// orgArray (the unit's chain of parents, top first, then 0), and calls chckLevel1_getOrg(0, 0, text).

// Shows the list of level levelArray[index] with the units under parentUnitId, selects
// orgArray[index], and on a choice fills the next level's list the same way.
function chckLevel1_getOrg(index, parentUnitId, selectText) {
    var holder = document.getElementById('divLevels');
    while (holder.children.length > index) {
        holder.removeChild(holder.lastChild);
    }
    if (index >= levelArray.length || (index > 0 && String(parentUnitId) === '0')) {
        return;
    }
    var row = document.createElement('div');
    var label = document.createElement('label');
    var list = document.createElement('select');
    label.textContent = levelNameArray[index] + ' ';
    list.id = list.name = 'ddlLevel' + index;
    list.options.add(new Option(selectText, '0'));
    list.onchange = function () { chckLevel1_getOrg(index + 1, list.value, selectText); };
    row.appendChild(label);
    row.appendChild(list);
    holder.appendChild(row);

    var request = new XMLHttpRequest();
    request.open('GET', '../Organization/OrgUnits.ashx?level=' + levelArray[index] + '&parent=' + parentUnitId);
    request.onload = function () {
        var units = JSON.parse(request.responseText);
        for (var i = 0; i < units.length; i++) {
            list.options.add(new Option(units[i].name, units[i].id));
        }
        list.value = String(orgArray[index]);
        if (list.selectedIndex < 0) {
            list.value = '0';
        }
        if (list.value !== '0') {
            chckLevel1_getOrg(index + 1, list.value, selectText);
        }
    };
    request.send();
}
