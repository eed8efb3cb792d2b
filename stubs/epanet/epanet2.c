/*
 * Working replacement for the EPANET toolkit library (epanet2.dll) as LoopWin's EpaNetAnalyser
 * (part 024) calls it: ENopen, ENsolveH, ENgetnodeindex, ENgetnodevalue, ENgetlinkindex,
 * ENgetlinkvalue and ENclose. Own code written from those callers.
 *
 * ENopen reads the input file that EpaNetAnalyser writes: [Junctions] (id elevation demand),
 * [Reservoirs] (id head), [Tanks] (id elevation level, taken at that level), [Pipes] (id from to
 * length-m diameter-mm roughness minor-loss Open|Closed|CV), [Pumps] (id from to HEAD curve |
 * POWER kW), [Valves] (id from to diameter-mm PRV|PSV|PBV|FCV|TCV|GPV setting minor-loss),
 * [Curves] (id x y) and [Options] (UNITS LPS, HEADLOSS H-W|D-W, ACCURACY). Flows are in litres
 * per second, lengths and heads in metres. Input errors are written to the report file as lines
 * "  Input Error <code>: <message>" and ENopen returns 200.
 *
 * ENsolveH solves the steady hydraulics by the gradient (Newton) method on the head-loss
 * equations of the links: every iteration linearises each link's head loss about its current
 * flow, solves the node heads from flow continuity (a symmetric positive definite system,
 * factorised by envelope Cholesky after reverse Cuthill-McKee ordering) and updates the flows,
 * until the summed flow change over the summed flow is below the accuracy and no check valve,
 * pump or control valve changes its state. Pipes lose head by Hazen-Williams,
 * h = 10.67 L Q^1.852 / (C^1.852 D^4.871), or by Darcy-Weisbach with the Swamee-Jain friction
 * factor (64/Re when laminar), plus K V^2/2g minor losses.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <locale.h>
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define GRAVITY 9.81
#define VISCOSITY 1.0e-6          /* kinematic viscosity of water, m2/s */
#define SPECIFIC_WEIGHT 9802.3166757 /* N/m3, the weight the callers scale pump power by */
#define QSMALL 1.0e-6             /* m3/s; below it a link's head loss is taken as linear */
#define BIG 1.0e8
#define MAXITER 200

enum { JUNCTION, RESERVOIR, TANK };
enum { PIPE, CVPIPE, PUMP, PRV, PSV, PBV, FCV, TCV, GPV };
enum { CLOSED, OPEN, ACTIVE };
enum { HW, DW };

typedef struct { char *id; int type; double elev, demand, head; } Node;
typedef struct {
    char *id, *from, *to, *curveId;
    int type, n1, n2, curve, status, fixedClosed;
    double length, diam, rough, kminor, setting, power, q;
} Link;
typedef struct { char *id; int n; double *x, *y; } Curve;

static Node *nodes; static int nNodes, capNodes;
static Link *links; static int nLinks, capLinks;
static Curve *curves; static int nCurves, capCurves;
static int formula, isOpen, isSolved, inputErrors;
static double accuracy;
static FILE *report;

static void *grow(void *p, int *cap, int n, size_t size)
{
    if (n < *cap) return p;
    *cap = *cap ? *cap * 2 : 64;
    return realloc(p, *cap * size);
}

static char *dupstr(const char *s)
{
    char *d = malloc(strlen(s) + 1);
    strcpy(d, s);
    return d;
}

static void inputError(int code, const char *format, const char *a, const char *b)
{
    inputErrors++;
    if (!report) return;
    fprintf(report, "  Input Error %d: ", code);
    fprintf(report, format, a, b);
    fprintf(report, "\n");
}

static int findNode(const char *id)
{
    for (int i = 0; i < nNodes; i++)
        if (strcmp(nodes[i].id, id) == 0) return i;
    return -1;
}

static int findLink(const char *id)
{
    for (int i = 0; i < nLinks; i++)
        if (strcmp(links[i].id, id) == 0) return i;
    return -1;
}

static int findCurve(const char *id)
{
    for (int i = 0; i < nCurves; i++)
        if (strcmp(curves[i].id, id) == 0) return i;
    return -1;
}

/* Numbers are read with a '.' decimal point whatever the process locale. */
static int number(const char *s, double *v)
{
    static locale_t cLocale;
    char *end;
    if (!cLocale) cLocale = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0);
    *v = strtod_l(s, &end, cLocale);
    return end != s && *end == '\0';
}

static int same(const char *a, const char *b)
{
    for (; *a && *b; a++, b++)
        if (toupper((unsigned char)*a) != toupper((unsigned char)*b)) return 0;
    return *a == *b;
}

static void freeAll(void)
{
    for (int i = 0; i < nNodes; i++) free(nodes[i].id);
    for (int i = 0; i < nLinks; i++) {
        free(links[i].id); free(links[i].from); free(links[i].to); free(links[i].curveId);
    }
    for (int i = 0; i < nCurves; i++) { free(curves[i].id); free(curves[i].x); free(curves[i].y); }
    free(nodes); free(links); free(curves);
    nodes = NULL; links = NULL; curves = NULL;
    nNodes = capNodes = nLinks = capLinks = nCurves = capCurves = 0;
    isOpen = isSolved = 0;
}

/* ---------------------------------------------------------------- input file */

static void addNode(char **tok, int n, int type, const char *line)
{
    double a = 0, b = 0;
    int need = type == JUNCTION ? 2 : (type == TANK ? 3 : 2);
    if (n < need || !number(tok[1], &a) || (n > 2 && !number(tok[2], &b))) {
        inputError(201, "syntax error in line [%s]%s", line, "");
        return;
    }
    if (findNode(tok[0]) >= 0) {
        inputError(215, "%s is a duplicate ID%s", tok[0], "");
        return;
    }
    nodes = grow(nodes, &capNodes, nNodes, sizeof(Node));
    Node *nd = &nodes[nNodes++];
    memset(nd, 0, sizeof(Node));
    nd->id = dupstr(tok[0]);
    nd->type = type;
    if (type == JUNCTION) { nd->elev = a; nd->demand = b / 1000.0; }
    else if (type == RESERVOIR) { nd->elev = a; nd->head = a; }
    else { nd->elev = a; nd->head = a + b; }
}

static Link *newLink(char **tok, int n, int type, const char *line)
{
    if (n < 3) {
        inputError(201, "syntax error in line [%s]%s", line, "");
        return NULL;
    }
    if (findLink(tok[0]) >= 0) {
        inputError(215, "%s is a duplicate ID%s", tok[0], "");
        return NULL;
    }
    links = grow(links, &capLinks, nLinks, sizeof(Link));
    Link *lk = &links[nLinks++];
    memset(lk, 0, sizeof(Link));
    lk->id = dupstr(tok[0]);
    lk->from = dupstr(tok[1]);
    lk->to = dupstr(tok[2]);
    lk->type = type;
    lk->curve = -1;
    lk->status = OPEN;
    return lk;
}

static void addPipe(char **tok, int n, const char *line)
{
    double len, diam, rough, k = 0;
    if (n < 6 || !number(tok[3], &len) || !number(tok[4], &diam) || !number(tok[5], &rough)
        || (n > 6 && !number(tok[6], &k)) || len <= 0 || diam <= 0 || rough <= 0) {
        inputError(211, "illegal link property value [%s]%s", line, "");
        return;
    }
    Link *lk = newLink(tok, n, PIPE, line);
    if (!lk) return;
    lk->length = len;
    lk->diam = diam / 1000.0;
    lk->rough = rough;
    lk->kminor = k;
    if (n > 7) {
        if (same(tok[7], "CV")) lk->type = CVPIPE;
        else if (same(tok[7], "CLOSED")) lk->fixedClosed = 1;
        else if (!same(tok[7], "OPEN")) inputError(211, "illegal link property value [%s]%s", line, "");
    }
}

static void addPump(char **tok, int n, const char *line)
{
    double v;
    if (n < 5) {
        inputError(201, "syntax error in line [%s]%s", line, "");
        return;
    }
    Link *lk = newLink(tok, n, PUMP, line);
    if (!lk) return;
    if (same(tok[3], "HEAD")) lk->curveId = dupstr(tok[4]);
    else if (same(tok[3], "POWER") && number(tok[4], &v) && v > 0) lk->power = v * 1000.0;
    else inputError(227, "invalid head curve for Pump %s.%s", tok[0], "");
}

static void addValve(char **tok, int n, const char *line)
{
    static const char *names[] = { "PRV", "PSV", "PBV", "FCV", "TCV", "GPV" };
    double diam, setting, k = 0;
    int type = -1;
    for (int i = 0; n > 4 && i < 6; i++)
        if (same(tok[4], names[i])) type = PRV + i;
    if (n < 6 || type < 0 || !number(tok[3], &diam) || diam <= 0 || (n > 6 && !number(tok[6], &k))) {
        inputError(201, "syntax error in line [%s]%s", line, "");
        return;
    }
    Link *lk = newLink(tok, n, type, line);
    if (!lk) return;
    lk->diam = diam / 1000.0;
    lk->kminor = k;
    if (type == GPV) lk->curveId = dupstr(tok[5]);
    else if (!number(tok[5], &setting)) inputError(211, "illegal link property value [%s]%s", line, "");
    else lk->setting = type == FCV ? setting / 1000.0 : setting;
}

static void addCurvePoint(char **tok, int n, const char *line)
{
    double x, y;
    if (n < 3 || !number(tok[1], &x) || !number(tok[2], &y)) {
        inputError(201, "syntax error in line [%s]%s", line, "");
        return;
    }
    int c = findCurve(tok[0]);
    if (c < 0) {
        curves = grow(curves, &capCurves, nCurves, sizeof(Curve));
        c = nCurves++;
        memset(&curves[c], 0, sizeof(Curve));
        curves[c].id = dupstr(tok[0]);
    }
    Curve *cv = &curves[c];
    cv->x = realloc(cv->x, (cv->n + 1) * sizeof(double));
    cv->y = realloc(cv->y, (cv->n + 1) * sizeof(double));
    cv->x[cv->n] = x / 1000.0;
    cv->y[cv->n] = y;
    cv->n++;
}

static void addOption(char **tok, int n, const char *line)
{
    double v;
    if (n < 2) {
        inputError(201, "syntax error in line [%s]%s", line, "");
    } else if (same(tok[0], "UNITS")) {
        if (!same(tok[1], "LPS")) inputError(213, "invalid option value [%s]%s", line, "");
    } else if (same(tok[0], "HEADLOSS")) {
        if (same(tok[1], "H-W")) formula = HW;
        else if (same(tok[1], "D-W")) formula = DW;
        else inputError(213, "invalid option value [%s]%s", line, "");
    } else if (same(tok[0], "ACCURACY")) {
        if (number(tok[1], &v) && v > 0) accuracy = v;
        else inputError(213, "invalid option value [%s]%s", line, "");
    }
}

/* A head curve must fall as the flow rises; a head-loss curve must rise. */
static int curveIsValid(const Curve *cv, int falling)
{
    if (cv->n < 1 || (cv->n == 1 && cv->x[0] <= 0)) return 0;
    for (int i = 1; i < cv->n; i++) {
        if (cv->x[i] <= cv->x[i - 1]) return 0;
        if (falling ? cv->y[i] >= cv->y[i - 1] : cv->y[i] < cv->y[i - 1]) return 0;
    }
    return cv->y[0] > 0 || !falling;
}

static void resolveReferences(void)
{
    int fixedHeads = 0;
    for (int i = 0; i < nNodes; i++)
        if (nodes[i].type != JUNCTION) fixedHeads++;
    for (int i = 0; i < nLinks; i++) {
        Link *lk = &links[i];
        lk->n1 = findNode(lk->from);
        lk->n2 = findNode(lk->to);
        if (lk->n1 < 0) inputError(203, "undefined node %s in link %s.", lk->from, lk->id);
        if (lk->n2 < 0) inputError(203, "undefined node %s in link %s.", lk->to, lk->id);
        if (lk->n1 < 0 || lk->n2 < 0) continue;
        if (lk->n1 == lk->n2) inputError(222, "link %s has the same start and end node.%s", lk->id, "");
        if (lk->curveId) {
            lk->curve = findCurve(lk->curveId);
            if (lk->curve < 0 || !curveIsValid(&curves[lk->curve], lk->type == PUMP)) {
                if (lk->type == PUMP) inputError(227, "invalid head curve for Pump %s.%s", lk->id, "");
                else inputError(206, "undefined or invalid curve %s in link %s.", lk->curveId, lk->id);
            }
        }
        /* A pressure or flow control valve can't hold a tank or reservoir's head. */
        if ((lk->type == PRV || lk->type == PSV || lk->type == FCV)
            && (nodes[lk->n1].type != JUNCTION || nodes[lk->n2].type != JUNCTION))
            inputError(219, "Valve %s illegally connected to a tank or reservoir.%s", lk->id, "");
    }
    for (int i = 0; i < nNodes; i++) {
        int linked = 0;
        for (int k = 0; k < nLinks && !linked; k++)
            linked = links[k].n1 == i || links[k].n2 == i;
        if (!linked) inputError(233, "node %s is not connected to any link.%s", nodes[i].id, "");
    }
    if (fixedHeads == 0) inputError(224, "no tanks or reservoirs in the network.%s%s", "", "");
}

int ENclose(void);

int ENopen(const char *inputFile, const char *reportFile, const char *outputFile)
{
    (void)outputFile;
    ENclose();
    formula = HW;
    accuracy = 0.001;
    inputErrors = 0;
    report = reportFile && *reportFile ? fopen(reportFile, "w") : NULL;

    FILE *in = fopen(inputFile, "r");
    if (!in) {
        if (report) fclose(report);
        report = NULL;
        return 302;
    }
    enum { NONE, JUNCTIONS, RESERVOIRS, TANKS, PIPES, PUMPS, VALVES, CURVES, OPTIONS, SKIP } section = NONE;
    static const char *sectionNames[] = { "[JUNCTIONS]", "[RESERVOIRS]", "[TANKS]", "[PIPES]", "[PUMPS]",
                                          "[VALVES]", "[CURVES]", "[OPTIONS]" };
    char buffer[1024], line[1024];
    while (fgets(buffer, sizeof buffer, in)) {
        char *comment = strchr(buffer, ';');
        if (comment) *comment = '\0';
        buffer[strcspn(buffer, "\r\n")] = '\0';
        strcpy(line, buffer);
        char *tok[16];
        int n = 0;
        for (char *t = strtok(buffer, " \t"); t && n < 16; t = strtok(NULL, " \t")) tok[n++] = t;
        if (n == 0) continue;
        if (tok[0][0] == '[') {
            section = SKIP;
            for (int i = 0; i < 8; i++)
                if (same(tok[0], sectionNames[i])) section = JUNCTIONS + i;
            if (section == SKIP && !same(tok[0], "[TITLE]") && !same(tok[0], "[END]"))
                inputError(201, "syntax error in line [%s]%s", line, "");
            continue;
        }
        switch (section) {
            case JUNCTIONS: addNode(tok, n, JUNCTION, line); break;
            case RESERVOIRS: addNode(tok, n, RESERVOIR, line); break;
            case TANKS: addNode(tok, n, TANK, line); break;
            case PIPES: addPipe(tok, n, line); break;
            case PUMPS: addPump(tok, n, line); break;
            case VALVES: addValve(tok, n, line); break;
            case CURVES: addCurvePoint(tok, n, line); break;
            case OPTIONS: addOption(tok, n, line); break;
            case NONE: inputError(201, "syntax error in line [%s]%s", line, ""); break;
            default: break;
        }
    }
    fclose(in);
    resolveReferences();
    if (report) {
        if (inputErrors) fprintf(report, "  Input Error 200: one or more errors were detected in the input data.\n");
        fclose(report);
        report = NULL;
    }
    if (inputErrors) {
        freeAll();
        return 200;
    }
    isOpen = 1;
    return 0;
}

/* ---------------------------------------------------------------- link head losses */

static double pumpGain(const Link *lk, double q, double *slope)
{
    if (lk->curve < 0) {
        double qq = q > QSMALL ? q : QSMALL;
        *slope = -lk->power / (SPECIFIC_WEIGHT * qq * qq);
        return lk->power / (SPECIFIC_WEIGHT * qq);
    }
    const Curve *cv = &curves[lk->curve];
    if (cv->n == 1) {
        /* One design point: a parabola with a shut-off head a third above the design head. */
        double h0 = cv->y[0], q0 = cv->x[0], b = h0 / (3.0 * q0 * q0);
        *slope = -2.0 * b * q;
        return 4.0 * h0 / 3.0 - b * q * q;
    }
    int i = 1;
    while (i < cv->n - 1 && q > cv->x[i]) i++;
    *slope = (cv->y[i] - cv->y[i - 1]) / (cv->x[i] - cv->x[i - 1]);
    double h = cv->y[i - 1] + *slope * (q - cv->x[i - 1]);
    if (q < cv->x[0] && cv->x[0] > 0) {
        /* Below the first point the head rises linearly to the shut-off head. */
        *slope = (cv->y[1] - cv->y[0]) / (cv->x[1] - cv->x[0]);
        h = cv->y[0] + *slope * (q - cv->x[0]);
    }
    return h;
}

static double shutoffHead(const Link *lk)
{
    double slope;
    return lk->curve < 0 ? HUGE_VAL : pumpGain(lk, 0.0, &slope);
}

/* Head loss from start to end node at flow q (m3/s) for an open link, and its derivative. */
static double headLoss(const Link *lk, double q, double *gradient)
{
    double aq = fabs(q), area = M_PI * lk->diam * lk->diam / 4.0, h = 0, g = 0;
    double m = lk->kminor / (2.0 * GRAVITY * area * area);
    if (aq < QSMALL && lk->type != PUMP && lk->type != PBV) {
        /* Near zero flow the loss is the straight line through the loss at QSMALL. */
        double gs;
        double hs = headLoss(lk, QSMALL, &gs);
        *gradient = hs / QSMALL > 1e-3 ? hs / QSMALL : 1e-3;
        return hs / QSMALL * q;
    }
    switch (lk->type) {
        case PIPE:
        case CVPIPE:
            if (formula == HW) {
                double r = 10.67 * lk->length / (pow(lk->rough, 1.852) * pow(lk->diam, 4.871));
                h = r * pow(aq, 1.852);
                g = 1.852 * h / aq;
            } else {
                double re = aq / area * lk->diam / VISCOSITY, f;
                if (re < 2000.0) f = 64.0 / re;
                else {
                    double t = log10(lk->rough / 1000.0 / (3.7 * lk->diam) + 5.74 / pow(re, 0.9));
                    f = 0.25 / (t * t);
                }
                h = f * lk->length / lk->diam * aq * aq / (2.0 * GRAVITY * area * area);
                g = 2.0 * h / aq;
            }
            break;
        case TCV:
            m = lk->setting / (2.0 * GRAVITY * area * area);
            break;
        case GPV: {
            const Curve *cv = &curves[lk->curve];
            int i = 1;
            while (i < cv->n - 1 && aq > cv->x[i]) i++;
            double slope = cv->n > 1 ? (cv->y[i] - cv->y[i - 1]) / (cv->x[i] - cv->x[i - 1]) : cv->y[0] / cv->x[0];
            h = cv->n > 1 ? cv->y[i - 1] + slope * (aq - cv->x[i - 1]) : slope * aq;
            g = slope > 1e-3 ? slope : 1e-3;
            break;
        }
        case PBV:
            *gradient = 1.0 / BIG;
            return lk->setting;
        case PUMP: {
            double slope;
            double gain = pumpGain(lk, q, &slope);
            *gradient = -slope > 1e-3 ? -slope : 1e-3;
            return -gain;
        }
        default:
            break;
    }
    h += m * aq * aq;
    g += 2.0 * m * aq;
    if (g < 1e-3) g = 1e-3;
    *gradient = g;
    return q < 0 ? -h : h;
}

/* ---------------------------------------------------------------- linear system */

static int nJ;                       /* unknown heads: the junctions */
static int *row, *order, *first, *start;
static double *env, *rhs, *diagAdd;
static int **adj, *nAdj;

static int degree(int r) { return nAdj[r]; }

/* Reverse Cuthill-McKee ordering of the junction graph, component by component. */
static void orderRows(void)
{
    int *seen = calloc(nJ, sizeof(int)), count = 0;
    while (count < nJ) {
        int startRow = -1;
        for (int r = 0; r < nJ; r++)
            if (!seen[r] && (startRow < 0 || degree(r) < degree(startRow))) startRow = r;
        int head = count;
        order[count++] = startRow;
        seen[startRow] = 1;
        while (head < count) {
            int r = order[head++], from = count;
            for (int k = 0; k < nAdj[r]; k++)
                if (!seen[adj[r][k]]) { seen[adj[r][k]] = 1; order[count++] = adj[r][k]; }
            for (int a = from + 1; a < count; a++)
                for (int b = a; b > from && degree(order[b]) < degree(order[b - 1]); b--) {
                    int t = order[b]; order[b] = order[b - 1]; order[b - 1] = t;
                }
        }
    }
    for (int a = 0, b = nJ - 1; a < b; a++, b--) { int t = order[a]; order[a] = order[b]; order[b] = t; }
    free(seen);
}

static void addAdjacent(int a, int b)
{
    for (int k = 0; k < nAdj[a]; k++)
        if (adj[a][k] == b) return;
    adj[a] = realloc(adj[a], (nAdj[a] + 1) * sizeof(int));
    adj[a][nAdj[a]++] = b;
}

static int *position;                /* position[row] = place of the row in the ordering */

static void setupSystem(void)
{
    row = malloc(nNodes * sizeof(int));
    nJ = 0;
    for (int i = 0; i < nNodes; i++) row[i] = nodes[i].type == JUNCTION ? nJ++ : -1;
    adj = calloc(nJ, sizeof(int *));
    nAdj = calloc(nJ, sizeof(int));
    for (int k = 0; k < nLinks; k++) {
        int a = row[links[k].n1], b = row[links[k].n2];
        if (a >= 0 && b >= 0) { addAdjacent(a, b); addAdjacent(b, a); }
    }
    order = malloc(nJ * sizeof(int));
    position = malloc(nJ * sizeof(int));
    orderRows();
    for (int p = 0; p < nJ; p++) position[order[p]] = p;
    first = malloc(nJ * sizeof(int));
    start = malloc((nJ + 1) * sizeof(int));
    for (int p = 0; p < nJ; p++) {
        first[p] = p;
        for (int k = 0; k < nAdj[order[p]]; k++)
            if (position[adj[order[p]][k]] < first[p]) first[p] = position[adj[order[p]][k]];
    }
    start[0] = 0;
    for (int p = 0; p < nJ; p++) start[p + 1] = start[p] + p - first[p] + 1;
    env = malloc((start[nJ] > 0 ? start[nJ] : 1) * sizeof(double));
    rhs = malloc((nJ > 0 ? nJ : 1) * sizeof(double));
    diagAdd = malloc((nJ > 0 ? nJ : 1) * sizeof(double));
}

static void freeSystem(void)
{
    for (int r = 0; r < nJ; r++) free(adj[r]);
    free(adj); free(nAdj); free(row); free(order); free(position); free(first); free(start);
    free(env); free(rhs); free(diagAdd);
}

static double *entry(int a, int b)       /* a, b: rows (junctions) */
{
    int pa = position[a], pb = position[b];
    if (pb > pa) { int t = pa; pa = pb; pb = t; }
    return &env[start[pa] + pb - first[pa]];
}

/* Cholesky factorisation in the envelope, then A x = rhs by forward and back substitution. */
static int factorAndSolve(double *x)
{
    for (int i = 0; i < nJ; i++) {
        for (int j = first[i]; j <= i; j++) {
            double s = env[start[i] + j - first[i]];
            int k0 = first[i] > first[j] ? first[i] : first[j];
            for (int k = k0; k < j; k++)
                s -= env[start[i] + k - first[i]] * env[start[j] + k - first[j]];
            if (j < i) env[start[i] + j - first[i]] = s / env[start[j] + j - first[j]];
            else if (!(s > 0)) return 0;
            else env[start[i] + i - first[i]] = sqrt(s);
        }
    }
    double *y = malloc((nJ > 0 ? nJ : 1) * sizeof(double));
    for (int i = 0; i < nJ; i++) {
        double s = rhs[order[i]];
        for (int k = first[i]; k < i; k++) s -= env[start[i] + k - first[i]] * y[k];
        y[i] = s / env[start[i] + i - first[i]];
    }
    for (int i = nJ - 1; i >= 0; i--) {
        y[i] /= env[start[i] + i - first[i]];
        for (int k = first[i]; k < i; k++) y[k] -= env[start[i] + k - first[i]] * y[i];
    }
    for (int i = 0; i < nJ; i++) x[order[i]] = y[i];
    free(y);
    return 1;
}

/* ---------------------------------------------------------------- gradient method */

static double *H;   /* heads of all nodes */

static double nodeHead(int i) { return H[i]; }

/* Flow that the other links bring into node i, less its demand: what an active valve passes. */
static double balanceAt(int i, int skip)
{
    double in = -nodes[i].demand;
    for (int k = 0; k < nLinks; k++) {
        if (k == skip) continue;
        if (links[k].n2 == i) in += links[k].q;
        if (links[k].n1 == i) in -= links[k].q;
    }
    return in;
}

/* Updates the state of check valves, pumps and control valves; returns the number changed. */
static int checkStatus(void)
{
    const double tol = 1e-4;
    int changed = 0;
    for (int k = 0; k < nLinks; k++) {
        Link *lk = &links[k];
        double h1 = nodeHead(lk->n1), h2 = nodeHead(lk->n2), s = lk->status;
        if (lk->fixedClosed) continue;
        switch (lk->type) {
            case CVPIPE:
                if (lk->status == OPEN && lk->q < -QSMALL) lk->status = CLOSED;
                else if (lk->status == CLOSED && h1 - h2 > tol) lk->status = OPEN;
                break;
            case PUMP:
                if (lk->status == OPEN && (h2 - h1 > shutoffHead(lk) + tol || lk->q < -QSMALL)) lk->status = CLOSED;
                else if (lk->status == CLOSED && h2 - h1 < shutoffHead(lk) - tol) lk->status = OPEN;
                break;
            case PRV: {
                double hs = nodes[lk->n2].elev + lk->setting;
                if (lk->status != CLOSED && lk->q < -QSMALL) lk->status = CLOSED;
                else if (lk->status == OPEN && h2 > hs + tol) lk->status = ACTIVE;
                else if (lk->status == ACTIVE && h1 < hs - tol) lk->status = OPEN;
                else if (lk->status == CLOSED && h1 > h2 + tol) lk->status = h1 > hs ? ACTIVE : OPEN;
                break;
            }
            case PSV: {
                double hs = nodes[lk->n1].elev + lk->setting;
                if (lk->status != CLOSED && lk->q < -QSMALL) lk->status = CLOSED;
                else if (lk->status == OPEN && h1 < hs - tol) lk->status = ACTIVE;
                else if (lk->status == ACTIVE && h2 > hs + tol) lk->status = OPEN;
                else if (lk->status == CLOSED && h1 > h2 + tol) lk->status = h2 < hs ? ACTIVE : OPEN;
                break;
            }
            case FCV:
                if (lk->status == ACTIVE && h1 - h2 < -tol) lk->status = OPEN;
                else if (lk->status != ACTIVE && lk->q > lk->setting) lk->status = ACTIVE;
                break;
            case PBV:
                if (lk->status == ACTIVE && h1 - h2 < lk->setting - tol && lk->q < QSMALL) lk->status = OPEN;
                else if (lk->status == OPEN && h1 - h2 > lk->setting + tol) lk->status = ACTIVE;
                break;
            default:
                break;
        }
        if (lk->status != s) changed++;
    }
    return changed;
}

static int solve(void)
{
    double *x = malloc((nJ > 0 ? nJ : 1) * sizeof(double));
    double *p = malloc(nLinks * sizeof(double)), *qt = malloc(nLinks * sizeof(double));
    int iter, converged = 0;
    for (iter = 0; iter < MAXITER && !converged; iter++) {
        for (int i = 0; i < start[nJ]; i++) env[i] = 0;
        for (int r = 0; r < nJ; r++) { rhs[r] = 0; diagAdd[r] = 0; }
        for (int i = 0; i < nNodes; i++)
            if (row[i] >= 0) rhs[row[i]] -= nodes[i].demand;

        for (int k = 0; k < nLinks; k++) {
            Link *lk = &links[k];
            int a = row[lk->n1], b = row[lk->n2];
            if (lk->status == ACTIVE && (lk->type == PRV || lk->type == PSV)) {
                /* The valve holds the head at one end; its flow follows from continuity there. */
                int held = lk->type == PRV ? b : a;
                double hs = lk->type == PRV ? nodes[lk->n2].elev + lk->setting : nodes[lk->n1].elev + lk->setting;
                p[k] = 0;
                qt[k] = lk->q;
                diagAdd[held] += BIG;
                rhs[held] += BIG * hs;
            } else if (lk->status == ACTIVE && lk->type == FCV) {
                p[k] = 1.0 / BIG;
                qt[k] = lk->setting;
            } else if (lk->status == CLOSED || lk->fixedClosed) {
                p[k] = 1.0 / BIG;
                qt[k] = 0;
            } else {
                double g;
                double h = headLoss(lk, lk->q, &g);
                if (lk->type == PBV && lk->status == OPEN) { h = 0; g = 1e-3; }
                p[k] = 1.0 / g;
                qt[k] = lk->q - h / g;
            }
            if (a >= 0) { rhs[a] -= qt[k]; *entry(a, a) += p[k]; }
            if (b >= 0) { rhs[b] += qt[k]; *entry(b, b) += p[k]; }
            if (a >= 0 && b >= 0) *entry(a, b) -= p[k];
            else if (a >= 0) rhs[a] += p[k] * H[lk->n2];
            else if (b >= 0) rhs[b] += p[k] * H[lk->n1];
        }
        for (int r = 0; r < nJ; r++) *entry(r, r) += diagAdd[r];
        if (!factorAndSolve(x)) break;
        for (int i = 0; i < nNodes; i++)
            if (row[i] >= 0) H[i] = x[row[i]];

        double dq = 0, sq = 0;
        for (int k = 0; k < nLinks; k++) {
            Link *lk = &links[k];
            double q = qt[k] + p[k] * (H[lk->n1] - H[lk->n2]);
            dq += fabs(q - lk->q);
            sq += fabs(q);
            lk->q = q;
        }
        for (int k = 0; k < nLinks; k++) {
            Link *lk = &links[k];
            if (lk->status == ACTIVE && (lk->type == PRV || lk->type == PSV)) {
                double q = lk->type == PRV ? -balanceAt(lk->n2, k) : balanceAt(lk->n1, k);
                dq += fabs(q - lk->q);
                sq += fabs(q);
                lk->q = q;
            }
        }
        int changed = checkStatus();
        converged = changed == 0 && (sq > 0 ? dq / sq : dq) <= accuracy;
    }
    free(x); free(p); free(qt);
    if (iter < MAXITER && !converged) return 110;
    return converged ? 0 : 1;
}

/* True when every junction that draws water is joined to a tank or reservoir through links
   left open by the solution: otherwise the heads found are not a real state. */
static int demandsReached(void)
{
    int *reached = calloc(nNodes, sizeof(int)), changed = 1, ok = 1;
    for (int i = 0; i < nNodes; i++) reached[i] = nodes[i].type != JUNCTION;
    while (changed) {
        changed = 0;
        for (int k = 0; k < nLinks; k++) {
            const Link *lk = &links[k];
            if (lk->status == CLOSED || lk->fixedClosed || reached[lk->n1] == reached[lk->n2]) continue;
            reached[lk->n1] = reached[lk->n2] = 1;
            changed = 1;
        }
    }
    for (int i = 0; i < nNodes; i++)
        if (!reached[i] && nodes[i].demand != 0) ok = 0;
    free(reached);
    return ok;
}

/* ---------------------------------------------------------------- toolkit calls */

int ENsolveH(void)
{
    if (!isOpen) return 102;
    free(H);
    H = malloc(nNodes * sizeof(double));
    double startHead = -HUGE_VAL;
    for (int i = 0; i < nNodes; i++)
        if (nodes[i].type != JUNCTION && nodes[i].head > startHead) startHead = nodes[i].head;
    for (int i = 0; i < nNodes; i++) H[i] = nodes[i].type == JUNCTION ? startHead : nodes[i].head;
    for (int k = 0; k < nLinks; k++) {
        Link *lk = &links[k];
        /* Links start at 0.3 m/s; pumps at their design flow, or 1 l/s when run by power. */
        lk->q = 0.3 * M_PI * lk->diam * lk->diam / 4.0;
        if (lk->type == PUMP) lk->q = lk->curve >= 0 ? curves[lk->curve].x[curves[lk->curve].n / 2] : 0.001;
        lk->status = lk->fixedClosed ? CLOSED : (lk->type == PRV || lk->type == PSV ? ACTIVE : OPEN);
    }
    setupSystem();
    int error = solve();
    freeSystem();
    if (error <= 100 && !demandsReached()) error = 110;
    isSolved = error <= 100;
    return error;
}

int ENgetnodeindex(const char *id, int *index)
{
    *index = 0;
    if (!isOpen) return 102;
    int i = findNode(id);
    if (i < 0) return 203;
    *index = i + 1;
    return 0;
}

int ENgetlinkindex(const char *id, int *index)
{
    *index = 0;
    if (!isOpen) return 102;
    int i = findLink(id);
    if (i < 0) return 204;
    *index = i + 1;
    return 0;
}

/* Codes: 9 demand (l/s; a reservoir's is the negative of what it supplies), 10 head (m),
   11 pressure (m of head above the node's elevation). */
int ENgetnodevalue(int index, int code, float *value)
{
    *value = 0;
    if (!isOpen) return 102;
    if (index < 1 || index > nNodes) return 203;
    if (code < 9 || code > 11) return 251;
    if (!isSolved) return 104;
    int i = index - 1;
    if (code == 9) *value = (float)(1000.0 * (nodes[i].type == JUNCTION ? nodes[i].demand : balanceAt(i, -1)));
    else if (code == 10) *value = (float)H[i];
    else *value = (float)(H[i] - nodes[i].elev);
    return 0;
}

/* Codes: 8 flow (l/s, positive from start to end node), 9 velocity (m/s, magnitude),
   10 head loss (m, magnitude), 11 status (0 closed, 1 open), 12 setting (as in the input). */
int ENgetlinkvalue(int index, int code, float *value)
{
    *value = 0;
    if (!isOpen) return 102;
    if (index < 1 || index > nLinks) return 204;
    if (code < 8 || code > 12) return 251;
    if (!isSolved) return 104;
    const Link *lk = &links[index - 1];
    double area = M_PI * lk->diam * lk->diam / 4.0;
    switch (code) {
        case 8: *value = (float)(1000.0 * lk->q); break;
        case 9: *value = lk->type == PUMP ? 0.0f : (float)(fabs(lk->q) / area); break;
        case 10: *value = (float)fabs(H[lk->n1] - H[lk->n2]); break;
        case 11: *value = lk->status == CLOSED || lk->fixedClosed ? 0.0f : 1.0f; break;
        default:
            if (lk->type == FCV) *value = (float)(1000.0 * lk->setting);
            else if (lk->type == PIPE || lk->type == CVPIPE) *value = (float)lk->rough;
            else *value = (float)lk->setting;
            break;
    }
    return 0;
}

int ENclose(void)
{
    if (isOpen) freeAll();
    free(H);
    H = NULL;
    return 0;
}
